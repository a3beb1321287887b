/// <summary>
/// 平台广告类型信息实体
/// </summary>
public class model_plug_adtype
{
    /// <summary>
    /// 平台广告类型ID
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int plug_adtype_id { get; set; }

    /// <summary>
    /// 平台广告名称
    /// </summary>
    public string plug_adtype_name { get; set; }

    /// <summary>
    /// 平台广告类型排序
    /// </summary>
    public int plug_adtype_order { get; set; }

    /// <summary>
    /// 平台广告类型编码
    /// </summary>
    public string plug_adtype_code { get; set; }

    /// <summary>
    /// 版本号
    /// </summary>
    public int version { get; set; }







}
