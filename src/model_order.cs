/// <summary>
/// 意向订单
/// </summary>
public class model_order
{
    /// <summary>
    /// 意向ID 
    /// </summary>
    public int order_id { get; set; }

    /// <summary>
    /// 小区ID 
    /// </summary>
    public int community_id { get; set; }

    /// <summary>
    /// 样板间id 
    /// </summary>
    public int sample_id { get; set; }

    /// <summary>
    /// 楼栋ID 
    /// </summary>
    public int building_id { get; set; }

    /// <summary>
    /// 总装修费用 
    /// </summary>
    public int total_money { get; set; }

    /// <summary>
    /// 姓名  
    /// </summary>
    public string buyers_name { get; set; }

    /// <summary>
    /// 装修地址 
    /// </summary>
    public string buyers_address { get; set; }

    /// <summary>
    /// 联系方式 
    /// </summary>
    public string buyers_contact_phone { get; set; }

    /// <summary>
    /// 已支付金额  
    /// </summary>
    public int pay_money { get; set; }

    /// <summary>
    /// 风格 
    /// </summary>
    public string style_name { get; set; }

    /// <summary>
    /// 订单类型 
    /// </summary>
    public int order_type { get; set; }

    /// <summary>
    /// 固定唯一标识 
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public string uuid { get; set; }













}
