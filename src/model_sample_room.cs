/// <summary>
/// 样板间房间
/// </summary>
public class model_sample_room
{
    /// <summary>
    /// 样板间房间编码
    /// </summary>
    [SQLite4Unity3d.PrimaryKey, SQLite4Unity3d.NotNull]
    public int sample_room_id { get; set; }

    /// <summary>
    /// 房间名称
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// 房间效果图
    /// </summary>
    public string images { get; set; }

    /// <summary>
    /// 房间唯一标识
    /// </summary>
    public string uuid { get; set; }

    /// <summary>
    /// 房间公司编码
    /// </summary>
    public string company_id { get; set; }

    /// <summary>
    /// 样板间房间公司ID
    /// </summary>
    public int sample_room_cid { get; set; }

    /// <summary>
    /// 样板间房间排序
    /// </summary>
    public string sample_room_order { get; set; }

    /// <summary>
    /// 房间排序
    /// </summary>
    public int sample_order { get; set; }

    /// <summary>
    /// 房间版本号
    /// </summary>
    public int version { get; set; }

    /// <summary>
    /// 房间状态
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 样板编码
    /// </summary>
    public int sample_id { get; set; }

    /// <summary>
    /// 模型地址
    /// </summary>
    public string source_url_ios { get; set; }

    /// <summary>
    /// 模型文件-android
    /// </summary>
    public string source_url_android { get; set; }

    /// <summary>
    /// 模型文件-web
    /// </summary>
    public string source_url_web { get; set; }

    /// <summary>
    /// 房间全景图
    /// </summary>
    public string goods_config { get; set; }

    /// <summary>
    /// 场景名称
    /// </summary>
    public string scene_name { get; set; }

    /// <summary>
    /// 场景描述
    /// </summary>
    public string intro { get; set; }

    /// <summary>
    /// 场景配置信息
    /// </summary>
    public string scene_config { get; set; }

    /// <summary>
    /// 是否已下载
    /// </summary>
    public int hasDownload { get; set; }
    /// <summary>
    /// 现场实拍图
    /// </summary>
    public string camera_images { get; set; }

    /// <summary>
    /// 场景漫游位置
    /// </summary>
    public string roaming_position { get; set; }

    /// <summary>
    /// 用户Id
    /// </summary>
	public int is_mine{ get; set; }
    /// <summary>
    /// 来源样板间场景唯一标识
    /// </summary>
	public int source_parent_id{ get; set; }
    





}
