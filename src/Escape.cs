/*
 * Static helpers that map FurnitureMode.GoodsType values to lowercase text keys and to numeric
 * codes, and format sell prices with an optional currency prefix and suffix.
 */
using UnityEngine;

public class Escape
{
    #region 文本资源转换
    /// <summary>
    /// string 转 文本
    /// </summary>
    public static string EscStr(FurnitureMode.GoodsType furnitureMode)
    {
        // Mat, or any other unlisted value, falls to default and returns an empty string.
        string t = "";
        switch (furnitureMode)
        {
            case FurnitureMode.GoodsType.Style:
                t = "style";
                break;
            case FurnitureMode.GoodsType.Space:
                t = "space";
                break;
            case FurnitureMode.GoodsType.Brand:
                t = "brand";
                break;
            case FurnitureMode.GoodsType.GoodsType:
                t = "goods_type";
                break;
            default:
                break;
        }
        return t;
    }

    /// <summary>
    /// int 转 文本
    /// </summary>
    public static int EscInt(FurnitureMode.GoodsType furnitureMode)
    {
        // These codes are not the enum's own values: Brand (4 in the enum) maps to 3, and
        // GoodsType (2) maps to 4. Mat and anything else return -1.
        int s = -1;
        switch (furnitureMode)
        {
            case FurnitureMode.GoodsType.Style:
                s = 1;
                break;
            case FurnitureMode.GoodsType.Space:
                s = 2;
                break;
            case FurnitureMode.GoodsType.Brand:
                s = 3;
                break;
            case FurnitureMode.GoodsType.GoodsType:
                s = 4;
                break;
            default:
                break;
        }
        return s;
    }
    /// <summary>
    /// 价格转换
    /// </summary>
    public static string EscToSellPrice(float n, bool hasY = true, bool hasYuan = true)
    {
        var a = "";
        var b = "";
        if (hasY) a = "¥：";
        if (hasYuan) b = "元";
        // With the defaults, n = 12.5 gives "¥：12.5元"; with both flags false the result is just
        // "12.5", using the float's default ToString.
        return a + n + b;
    }
    /// <summary>
    /// 价格转换
    /// </summary>
    public static string EscToSellPrice(string n)
    {
        // Always adds both the prefix and the suffix around the string as given.
        return "¥：" + n + "元";
    }
    #endregion
}
