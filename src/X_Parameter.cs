/*
 * Holds filter state for a furniture goods list, plus a reply shape. FurnitureGoodsMode keeps
 * space, style, type and search settings. Its Compared method tests field-by-field equality with
 * another instance, and IsNormalized tells whether every filter still has its default value.
 * GetedHttp only carries code, msg and data properties.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using LitJson;
public class FurnitureGoodsMode : MonoBehaviour
{
    public string Space { get; set; }//空间
    public string Style { get; set; }//风格
    public string GoodsType { get; set; }//类型
    public bool Searched { get; set; }//搜索是否被触发
    public string SearchName { get; set; }//搜索名

    public FurnitureGoodsMode()
    {
        Space = "";
        Style = "";
        GoodsType = "";
        SearchName = "";
        Searched = false;
    }

    /// <summary>
    /// Counts the fields that differ and returns true only when that count is zero, meaning all
    /// five match. Strings compare by value. A null argument throws NullReferenceException.
    /// </summary>
    public bool Compared(FurnitureGoodsMode furnitureGoodsMode)
    {
        bool flag = true;
        int num = 0;
        if (Space != furnitureGoodsMode.Space)
        {
            num++;
        }
        if (Style != furnitureGoodsMode.Style)
        {
            num++;
        }
        if (GoodsType != furnitureGoodsMode.GoodsType)
        {
            num++;
        }
        if (Searched != furnitureGoodsMode.Searched)
        {
            num++;
        }
        if (SearchName != furnitureGoodsMode.SearchName)
        {
            num++;
        }
        if (num > 0)
        {
            flag = false;
        }
        return flag;
    }

    /// <summary>
    /// True only when all three filter strings and SearchName are "" and Searched is false, which
    /// are the constructor's defaults. A null string counts as set, because null differs from "".
    /// </summary>
    public bool IsNormalized
    {
        get
        {
            bool flag = true;
            int num=0;
            if (Space != "")
            {
                num++;
            }
            if (Style != "")
            {
                num++;
            }
            if (GoodsType != "")
            {
                num++;
            }
            if (Searched)
            {
                num++;
            }
            if (SearchName != "")
            {
                num++;
            }
            if (num > 0)
            {
                flag = false;
            }
            return flag;
        }
    }
}
public class GetedHttp
{
    public int code { get; set; }
    public string msg { get; set; }
    public object data { get; set; }
}
