/*
 * Holds goods and sample filter settings as plain data. GoodsMode keeps per-type id lists, a
 * search flag and string, and an exclusion list. Its constructors build a type-filtered mode, an
 * empty mode, a search mode or a copy, and EqualX compares two modes. SampleMode maps SampleType
 * to an int and has a MySample flag that starts out true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GoodsMode
{
    public Dictionary<FurnitureMode.GoodsType, List<int>> goodsMode = new Dictionary<FurnitureMode.GoodsType, List<int>>();
    public bool Searched;//搜索
    public List<int> except = new List<int>();
    public string SearchStr = "";

    /// <summary>
    /// Stores the caller's dictionary and list without copying them. Omitting except leaves it
    /// null, replacing the empty default.
    /// </summary>
    public GoodsMode(Dictionary<FurnitureMode.GoodsType,List<int>> dictionary,List<int> except = null)
    {
        goodsMode = dictionary;
        this.except = except;
    }
    public GoodsMode() { }
    public GoodsMode(string str ,List<int> except = null)
    {
        Searched = true;
        SearchStr = str;
        this.except = except;
    }
    /// <summary>
    /// Copies Searched and SearchStr and builds a new dictionary whose List&lt;int&gt; values are
    /// still shared with mode. except keeps its new empty list.
    /// </summary>
    public GoodsMode(GoodsMode mode)
    {
        Searched = mode.Searched;
        SearchStr = mode.SearchStr;
        goodsMode = new Dictionary<FurnitureMode.GoodsType, List<int>>(mode.goodsMode);
    }
    /// <summary>
    /// Walks only this mode's entries. A non-empty list whose key is missing from mode fails, and
    /// an empty one is skipped. A shared key passes only when both sides hold the same List
    /// instance. For example, this {A: []} against an empty mode gives true. Keys found only in
    /// mode are never checked, and except is not compared.
    /// </summary>
    public bool EqualX(GoodsMode mode)
    {
        if (mode == null) return false;
        if (Searched != mode.Searched) return false;
        if (SearchStr != mode.SearchStr) return false;
        foreach (var a in goodsMode)
        {
            if (a.Value.Count>0 && !mode.goodsMode.ContainsKey(a.Key))
            {
                return false;
            }
            else
            {
                if (!mode.goodsMode.ContainsKey(a.Key)) continue;
                if (a.Value != mode.goodsMode[a.Key]) return false;
            }
        }
        return true;
    }
}
public class SampleMode
{
    public Dictionary<SampleType, int> sampleMode = new Dictionary<SampleType, int>();
    public bool MySample = true;
}
