/// <summary>
/// TaskMgr series (the int "series" of AddIE/AddIEX): tasks of one series run in one queue.
/// CommonType is the default series 0; goods models share series 2 with Item_Goods_H's model
/// downloads, and images series 4 with Item_GoodsType's image loads.
/// </summary>
public static class ETaskCategory
{
    public const int CommonType = 0;
    public const int ModelLoad = 2;
    public const int ImageLoad = 4;
}
