/*
 * Data holder for placing goods in a room; id starts as "0" and all three collections start empty,
 * not null.
 */
using System.Collections.Generic;

public class PlaceRoomGoodsInfo
{
    public HouseModel houseModel;
    public string id = "0";
    public string name = "";
    public Dictionary<string, int> textureDic = new Dictionary<string, int>();
    public List<string> texlist =new List<string>();
    public List<GoodsPlaceCfg> goodsList = new List<GoodsPlaceCfg>();
}
