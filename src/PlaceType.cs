/// <summary>
/// Where goods are placed: model_goods.place and ResourceModel.AttachType hold it as an int.
/// Pillar is 0: Goods.IsCommon (place &gt; 0) leaves pillars out, and Update2DSize sizes them.
/// 5 and 6 are the floor and wall textures, which have no model file (Item_H_ARGoods,
/// Item_Goods_H). Floor is 1, the place of the catalogue's furniture that stands on the floor (the
/// server's goods rows); the others follow in the order Goods.Update3DGoodsByWorldPosition and
/// ResUtil test them.
/// </summary>
public enum PlaceType
{
    Pillar = 0,
    Floor = 1,
    Wall = 2,
    Ceiling = 3,
    Desktop = 4,
    FloorTexture = 5,
    WallTexture = 6,
    Door = 7,
    Win = 8,
    WallOpen = 9,
    Blanket = 10,
    WallAndFloor = 11,
    BaseboardTexture = 12,
    WallFloorLine = 13,
}
