/// <summary>
/// 户型信息
/// </summary>
public class model_house
{
    /// <summary>
    /// 户型主键
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int house_id { get; set; }

    /// <summary>
    /// 户型名称
    /// </summary>
    public string house_name { get; set; }

    /// <summary>
    /// 户型结构
    /// </summary>
    public int floor_plan { get; set; }

    /// <summary>
    /// 户型面积
    /// </summary>
    public string floor_area { get; set; }

    /// <summary>
    /// 建筑面积
    /// </summary>
    public string interior_area { get; set; }

    /// <summary>
    /// 用户id
    /// </summary>
    public int member_id { get; set; }

    /// <summary>
    /// 户型标签
    /// </summary>
    public string label { get; set; }

    /// <summary>
    /// 户型简介
    /// </summary>
    public string intro { get; set; }

    /// <summary>
    /// 户型效果图
    /// </summary>
    public string image { get; set; }

    /// <summary>
    /// 户型模型链接
    /// </summary>
    public string model_3d { get; set; }


    /// <summary>
    /// 户型是否分割 0-否 1-是
    /// </summary>
    public bool is_split { get; set; }

    /// <summary>
    /// 户型是否预制 0-否 1-是
    /// </summary>
    public bool is_preset { get; set; }

    /// <summary>
    /// 状态 -1被禁用 0-使用中 1-已删除
    /// </summary>
    public int status { get; set; }
}
