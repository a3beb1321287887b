/*
 * An SQLite4Unity3d row for a building configuration inside a community, keyed by
 * community_building_config_id. It points to its community, a parent entry and a house, and
 * carries its order, price-map key paths and config path.
 */
using UnityEngine;
using SQLite4Unity3d;

public class community_building_config
{
    [PrimaryKey, NotNull]
    //楼栋配置ID
    public int community_building_config_id { get; set; }
    //小区ID
    public int community_id { get; set; }
    //	楼栋名称
    public string building_name { get; set; }
    //	构建配置上级
    public int parent_id { get; set; }
    //	构建配置排序
    public int building_config_order { get; set; }
    //	唯一标识
    public string uuid { get; set; }
    //	数据状态
    public int status { get; set; }
    //	版本
    public int version { get; set; }
    //	价格地图Key
    public string building_key { get; set; }
    //	价格地图Key路径
    public string building_key_path { get; set; }
    //	构建配置Key
    public string building_config_path { get; set; }
    //户型ID
    public int house_id { get; set; }
}
