/// <summary>
/// 子订单模型
/// </summary>
public class model_order_goods
{
    /// <summary>
    /// 主键
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int order_goods_id { get; set; }

    /// <summary>
    /// 商品ID 
    /// </summary>
    public int goods_id { get; set; }

    /// <summary>
    /// 订单ID 
    /// </summary>
    public int order_id { get; set; }

    /// <summary>
    /// 商品版本号 
    /// </summary>
    public int version { get; set; }

    /// <summary>
    /// 创建时间 
    /// </summary>
    public int create_time { get; set; }

    /// <summary>
    /// 商品单价 
    /// </summary>
    public int price { get; set; }

    /// <summary>
    /// 商品数量  
    /// </summary>
    public int count { get; set; }

    /// <summary>
    /// 商品描述
    /// </summary>
    public string intro { get; set; }

    /// <summary>
    /// 订单状态 
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 订单唯一标识 
    /// </summary>
    public string uuid { get; set; }

    /// <summary>
    /// 是否勾选 
    /// </summary>
    public bool selected { get; set; }












}
