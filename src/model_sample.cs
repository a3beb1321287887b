/// <summary>
/// 样板间
/// </summary>
public class model_sample
{
    /// <summary>
    /// 样板间编码
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int sample_id { get; set; }

    /// <summary>
    /// 样板间名称
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 样板间面积
    /// </summary>
    public float area { get; set; }

    /// <summary>
    /// 样板间售价
    /// </summary>
    public float price { get; set; }

    /// <summary>
    /// 样板间小区编码
    /// </summary>
    public int community_id { get; set; }

    /// <summary>
    /// 小区名称
    /// </summary>
    public string community { get; set; }

    /// <summary>
    /// 样板间效果图(改成户型图)
    /// </summary>
    public string images { get; set; }

    /// <summary>
    /// 样板间公司编码
    /// </summary>
    public string company_cid { get; set; }

    /// <summary>
    /// 样板间公司ID
    /// </summary>
    public string company_id { get; set; }

    /// <summary>
    /// 样板间排序
    /// </summary>
    public int sample_order { get; set; }

    /// <summary>
    /// 样板间版本号
    /// </summary>
    public int version { get; set; }

    /// <summary>
    /// 样板间状态
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 样板间唯一标识
    /// </summary>
    public string uuid { get; set; }

    /// <summary>
    /// 样板间户型编码
    /// </summary>
    public int house_id { get; set; }

    /// <summary>
    /// 样板间介绍
    /// </summary>
    public string intro { get; set; }

    /// <summary>
    /// 样板间风格
    /// </summary>
    public int style { get; set; }

    /// <summary>
    /// 样板间户型结构（冗余）
    /// </summary>
    public int floor_plan { get; set; }

    /// <summary>
    /// 样板间效果图（多图）
    /// </summary>
    public string effe_images { get; set; }

    /// <summary>
    /// 样板间是否为自己创建（兼容字段）
    /// </summary>
    public string isSelf { get; set; }

    /// <summary>
    /// 样板是否为精选
    /// </summary>
    public int boutique { get; set; }

    /// <summary>
    /// 用户id
    /// </summary>
    public int member_id { get; set; }

    /// <summary>
    /// 来源样板间id（模板使用）
    /// </summary>
    public int org_sample_id { get; set; }

    /// <summary>
    /// 样板间是否分割 0-否 1-是
    /// </summary>
    public bool is_split { get; set; }

    /// <summary>
    /// 样板间是否预制 0-否 1-是
    /// </summary>
    public bool is_preset { get; set; }

    /// <summary>
    /// 样板间是否具备复量属性 0-否 1-是
    /// </summary>
    public bool is_draw { get; set; }

    /// <summary>
    /// 样板间所在省
    /// </summary>
    public string sample_province { get; set; }

    /// <summary>
    /// 样板间所在市
    /// </summary>
    public string sample_city { get; set; }

    /// <summary>
    /// 样板间所在区
    /// </summary>
    public string sample_town { get; set; }



}
