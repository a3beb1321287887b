/// <summary>
/// 样板间VR灵感房间关联
/// </summary>
public class model_panorama_room_goods
{
    /// <summary>
    /// 样板间VR灵感房间关联编码
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int panorama_room_goods_id { get; set; }

    /// <summary>
    /// 样板间VR灵感房间编码
    /// </summary>
    public int panorama_room_id { get; set; }

    /// <summary>
    /// 商品ID
    /// </summary>
    public string goods_id { get; set; }

    /// <summary>
    /// 灵感房间关联排序
    /// </summary>
    public int panorama_room_goods_order { get; set; }

    /// <summary>
    /// 灵感编码
    /// </summary>
    public int panorama_id { get; set; }

    /// <summary>
    /// 房间key
    /// </summary>
    public string room_Key { get; set; }

    /// <summary>
    /// 房间名称
    /// </summary>
    public string room_name { get; set; }

    /// <summary>
    /// 商品名称
    /// </summary>
    public string goods_name { get; set; }


    /// <summary>
    /// 创建用户ID
    /// </summary>
    public int member_id { get; set; }


}
