/// <summary>
/// 全国省市区地区配置表
/// </summary>
public class model_region
{
    /// <summary>
    /// 区域ID
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int id { get; set; }

    /// <summary>
    /// 父ID
    /// </summary>
    public int pid { get; set; }

    /// <summary>
    /// 区域名称
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 类型 1-省 2-市 3-区
    /// </summary>
    public int type { get; set; }













}
