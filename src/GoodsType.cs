/// <summary>
/// Goods whose place value means they load an image only, with no model file: places 5 and 6,
/// as Item_Goods_H and Item_H_ARGoods test them.
/// </summary>
public enum GoodsType
{
    Material = 5,
    plant = 6,
}
