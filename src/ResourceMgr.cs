/*
 * Holds a static texture cache keyed by string that drops one entry on each read while it holds
 * more than DicTexCount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 贴图缓存[超过上限时移除最早的一张]
/// </summary>
public class ResourceMgr
{
    public static int DicTexCount = 40;
    static Dictionary<string, Texture2D> dicTexs = new Dictionary<string, Texture2D>();

    public static Dictionary<string, Texture2D> DicTexs
    {
        get
        {
            if (dicTexs.Count > DicTexCount)
            {
                // Only the first entry the enumerator yields is removed, and the break ends
                // enumeration before the changed dictionary is read again. With the limit 40, 43
                // entries become 42 on one read.
                foreach (KeyValuePair<string, Texture2D> item in dicTexs)
                {
                    dicTexs.Remove(item.Key);
                    break;
                }
                dicTexs = new Dictionary<string, Texture2D>(dicTexs, dicTexs.Comparer);
            }
            return dicTexs;
        }
        set { dicTexs = value; }
    }
}
