/// <summary>
/// 样板间房间配置信息
/// </summary>
public class model_sample_room_config
{
    /// <summary>
    /// 样板间房间编码
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int sample_room_config_id { get; set; }

    /// <summary>
    /// 房间名称    
    /// </summary>
    public string room_name { get; set; }

    /// <summary>
    ///样板间主键 
    /// </summary>
    public int sample_id { get; set; }

    /// <summary>
    /// 户型房间类型 
    /// </summary>
    public string room_key { get; set; }

    /// <summary>
    /// 房间的大小，文本格式 
    /// </summary>
    public string size { get; set; }

    /// <summary>
    /// 墙体，文本格式 
    /// </summary>
    public string wall { get; set; }


    /// <summary>
    /// 墙体大小 文本格式
    /// </summary>
    public string wall_size { get; set; }

    /// <summary>
    /// 全景预览图位置 x,y,z
    /// </summary>
    public string panorama_position { get; set; }






}
