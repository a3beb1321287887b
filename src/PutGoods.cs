/// <summary>
/// Which catalogue UI_DIY_Furniture lists: furniture (category 35) or building materials (34).
/// </summary>
public enum PutGoods
{
    furniture,
    building,
}
