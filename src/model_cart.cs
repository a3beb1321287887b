using UnityEngine;
using SQLite4Unity3d;

/// <summary>
/// Cart row; money values are kept as strings, so they must be parsed before arithmetic.
/// </summary>
public class model_cart
{
	[PrimaryKey, NotNull]
//	购物车ID
	public int cart_id {get; set;}
//	会话ID
	public string session_id {get; set;}
//	会员ID
	public int member_id {get; set;}
//	订单编号
	public string cart_orderno {get; set;}
//	版本号
	public int version {get; set;}
//	UUID
	public string uuid {get; set;}
//	创建时间
	public int create_time {get; set;}
//	订单金额
	public string order_money {get; set;}
//	订单状态
	public int status {get; set;}
//	公司ID
	public int company_id {get; set;}
//	商品ID
	public int goods_id {get; set;}
//	商品价格
	public string price {get; set;}
//	商品数量
	public int count {get; set;}
//	当前金额
	public string money {get; set;}
//	备注
	public string intro {get; set;}

    /// <summary>
    /// Attached goods record, filled in by code rather than read from the cart table.
    /// </summary>
    public model_goods goodsInfo { get; set; }

	public model_cart(){
	}
}
