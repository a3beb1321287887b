/*
 * An SQLite4Unity3d row for a named client configuration item, with its default value, company,
 * status, uuid and data version.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_client_conf
{
	[PrimaryKey, NotNull]
	//	配置项ID标识
	public int conf_id {get; set;}
	//	配置项名称
	public string conf_name {get; set;}
    //	默认值
    public string conf_value { get; set; }
	//	公司ID
	public int company_id {get; set;}
	//	可用状态
	public int status {get; set;}
	//	uuid标识
	public string uuid {get; set;}
	//	数据版本标识
	public int version {get; set;}

	public model_client_conf(){
	}
}
