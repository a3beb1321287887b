/*
 * A custom order goods type: an id, a name and the category ids it covers.
 */
using UnityEngine;
using System.Collections.Generic;

//自定义订单商品类型类
public class OrderGoodsCategory{
	public int id{get;set;}
	public string name{get;set;}
	public List<int> category_ids{get;set;}
}
