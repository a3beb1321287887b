using UnityEngine;
using SQLite4Unity3d;

/// <summary>
/// Goods category; parentid links categories into a tree.
/// </summary>
public class model_category
{
	[PrimaryKey, NotNull]
	//	分类id
	public int category_id {get; set;}
//	分类名称
	public string category_name {get; set;}
//	父级ID
	public int parentid {get; set;}
//	分类类型
	public int category_type {get; set;}
//	排序
	public int category_order {get; set;}
//	版本
	public int version {get; set;}
//	code
	public string code {get; set;}
//	公司ID
	public int company_id {get; set;}
//	灰色小图标
	public string ico {get; set;}
//	方形图标
	public string img {get; set;}
//	圆形图片
	public string img_round {get; set;}
//	端显示限制
	public int show_platform {get; set;}
//	可用状态
	public int status {get; set;}
//	uuid
	public string uuid {get; set;}
//	无关系 前端显示用
	public string category_path {get; set;}


	public model_category(){
	}
}
