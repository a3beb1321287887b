/// <summary>
/// 平台广告信息
/// </summary>
public class model_plug_ad
{

    /// <summary>
    /// 广告ID
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int plug_ad_id { get; set; }

    /// <summary>
    /// 广告标题
    /// </summary>
    public string plug_ad_name { get; set; }

    /// <summary>
    /// 广告类型ID
    /// </summary>
    public int plug_ad_adtypeid { get; set; }

    /// <summary>
    /// 广告图片
    /// </summary>
    public string plug_ad_pic { get; set; }

    /// <summary>
    /// 广告链接
    /// </summary>
    public string plug_ad_url { get; set; }

    /// <summary>
    /// 全路径图片地址
    /// </summary>
    public string plug_ad_pic_url { get; set; }

    /// <summary>
    /// 商品版本号 
    /// </summary>
    public int version { get; set; }


    /// <summary>
    /// 排序
    /// </summary>
    public string plug_ad_order { get; set; }

    /// <summary>
    /// 公司ID
    /// </summary>
    public int company_id { get; set; }




}
