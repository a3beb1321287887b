/// <summary>
/// 户型房间信息
/// </summary>
public class model_house_room
{
    /// <summary>
    /// 户型房间主键
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int house_room_id { get; set; }


    /// <summary>
    /// 房间名称    
    /// </summary>
    public string room_name { get; set; }

    /// <summary>
    /// 户型ID
    /// </summary>
    public int house_id { get; set; }

    /// <summary>
    /// 房间的key 客厅travel 卧室bedroom 餐厅dining 厨房cookroom 书房study 儿童房childroom 厕所wc 阳台balcony 门厅gateway 
    /// </summary>
    public string room_key { get; set; }


    /// <summary>
    /// 面积 区间值
    /// </summary>
    public float size { get; set; }


    /// <summary>
    /// 小区ID（预留）
    /// </summary>
    public int community_id { get; set; }

    /// <summary>
    /// 全景预览图位置 x,y,z
    /// </summary>
    public string panorama_position { get; set; }


}
