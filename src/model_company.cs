/*
 * An SQLite4Unity3d row for a company keyed by company_id, with its name, logo, order, status,
 * interface configuration string and software name.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_company
{
	[PrimaryKey, NotNull]
	//	公司ID
	public int company_id {get; set;}
	//	公司名称
	public string company_name {get; set;}
//	公司LOGO
	public string company_logo {get; set;}
	//	公司排序
	public int company_order {get; set;}
	//	版本号
	public int version {get; set;}
	//	状态
	public int status {get; set;}
	//	UUID
	public string uuid {get; set;}
	//	公司界面配置
	public string company_logo_conf {get; set;}
	//	软件名称
	public string soft_name {get; set;}

	public model_company(){
	}
}
