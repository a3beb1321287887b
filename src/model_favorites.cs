/*
 * An SQLite4Unity3d row for one favorite: which member saved which object, of what type and at
 * what position.
 */
using UnityEngine;
using SQLite4Unity3d;

public class model_favorites
{
	[PrimaryKey, NotNull]
	//	收藏编号
	public int favorites_id {get; set;}
	//	会员ID
	public int member_id {get; set;}
	//	收藏商品编号
	public int object_id {get; set;}
	//	收藏类型
	public int favorites_type {get; set;}
	//	序号
	public int favorites_order {get; set;}
	//	版本号
	public int version {get; set;}
	//	UUID
	public string uuid {get; set;}

	public model_favorites(){
	}
}
