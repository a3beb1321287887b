/// <summary>
/// A panorama gallery record keyed by panorama_id. The pics array is kept as a single text column
/// and has to be parsed before use. Rows whose status is -1 or 1 are disabled or deleted and should
/// be skipped when listing galleries.
/// </summary>
public class model_panorama
{
    /// <summary>
    /// 主键
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int panorama_id { get; set; }

    /// <summary>
    /// 模板名称
    /// </summary>
    public string panorama_name { get; set; }


    /// <summary>
    /// 用户ID 
    /// </summary>
    public int member_id { get; set; }

    /// <summary>
    /// 360效果图数组
    /// </summary>
    public string pics { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public int create_at { get; set; }

    /// <summary>
    /// 浏览次数
    /// </summary>
    public int see_count { get; set; }

    /// <summary>
    /// 灵感类型：1- plugad 2- 个人 3- 收藏
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 灵感排序
    /// </summary>
    public int panorama_order { get; set; }

    /// <summary>
    /// 状态 -1被禁用,0使用中 1已删除
    /// </summary>
    public int status { get; set; }


    /// <summary>
    /// 模板唯一表示
    /// </summary>
    public string uuid { get; set; }


    /// <summary>
    ///灵感或案例关联标识
    /// </summary>
    public int object_id { get; set; }


    /// <summary>
    ///所属分类标识
    /// </summary>
    public string group_uuid { get; set; }


    /// <summary>
    /// 发布人
    /// </summary>
    public string upuser { get; set; }


    /// <summary>
    /// 描述
    /// </summary>
    public string intro { get; set; }



}
