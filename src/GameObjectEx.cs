using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using UnityEngine.Networking;

public static class GameObjectEx
{
    public static void DestroyChildren(this Transform trans)
    {
        // Destruction is deferred to the end of the frame, so the children still count in
        // childCount until then.
        foreach (Transform item in trans)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }
    /// <summary>
    /// The extension forms of CGTools.DestroyAllChildren and CGTools.Destroy, as Graphic2DHelper
    /// calls them.
    /// </summary>
    public static void DestroyAllChildren(this Transform trans)
    {
        CGTools.DestroyAllChildren(trans);
    }
    public static void Destroy(this GameObject go)
    {
        CGTools.Destroy(go);
    }
    /// <summary>
    /// Only deactivates; the children stay in the hierarchy.
    /// </summary>
    public static void HideChildren(this Transform trans)
    {
        foreach (Transform item in trans)
        {
            item.gameObject.SetActive(false);
        }
    }

    public static void Reset(this Transform trans)
    {
        // SetPositionAndRotation works in world space, while the scale reset is local.
        trans.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        trans.localScale = Vector3.one;
    }
    public static Transform AddChildFromPrefab(this Transform trans, Transform prefab, string name = null)
    {
        Transform go = UnityEngine.Object.Instantiate(prefab);
        // worldPositionStays is false, so the prefab's local values are kept relative to the new
        // parent. A null name keeps the name Instantiate gives.
        go.SetParent(trans, false);
        if (name != null)
            go.gameObject.name = name;
        return go;
    }
    
    public static void OffsetZero(this RectTransform recttrans)
    {
        // Zero offsets make the rect fill its anchor area exactly.
        recttrans.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        recttrans.GetComponent<RectTransform>().offsetMin = Vector2.zero;
    }

    /// <summary>
    /// Only null maps to 0. Empty or non-numeric text throws from int.Parse.
    /// </summary>
    public static int ToInt(this string source)
    {
        if (source == null)
            return 0;
        return int.Parse(source);
    }
    /// <summary>
    /// Null, or an object whose ToString is empty, gives 0. Non-numeric text still throws.
    /// </summary>
    public static int ToInt(this System.Object source)
    {
        if (source == null)
            return 0;
        string source1 = source.ToString();
        if (string.IsNullOrEmpty(source1))
            return 0;
        return int.Parse(source1);
    }
    /// <summary>
    /// The default covers only null or empty text; bad text throws.
    /// </summary>
    public static int ToInt(this System.Object source, int defaultValue)
    {
        if (source == null || (source.ToString().Length == 0))
            return defaultValue;
        return int.Parse(source.ToString());
    }
    /// <summary>
    /// Steps back within [min, max] and wraps. With the defaults, 2 gives 1 and 1 gives 3; 0 also
    /// gives 3, while 5 gives 4 because values above max are not clamped.
    /// </summary>
    public static int GetLast(this int i, int min =1, int max = 3)
    {
        return i - 1 < min ? max : i - 1;
    }
    /// <summary>
    /// Steps forward and wraps: with the defaults, 3 gives 1 and 1 gives 2.
    /// </summary>
    public static int GetNext(this int i, int min = 1, int max = 3)
    {
        return i + 1 > max ? min : i + 1;
    }
    
    /// <summary>
    /// Null gives 0, but unparsable text throws. A string receiver binds to the catching
    /// ToFloat(string) overload instead.
    /// </summary>
    public static float ToFloat(this System.Object source)
    {
        if (source == null)
            return 0;
        return float.Parse(source.ToString());
    }
    public static float ToFloat(this System.Object source, float defaultValue)
    {
        if (source == null)
            return defaultValue;
        return float.Parse(source.ToString());
    }
    /// <summary>
    /// Null gives the default. Any text other than a true or false word throws.
    /// </summary>
    public static bool ToBool(this System.Object source, bool defaultValue)
    {
        if (source == null)
            return defaultValue;
        return bool.Parse(source.ToString().ToLower());
    }

    /// <summary>
    /// Same test as IsValid.
    /// </summary>
    public static bool Valid(this string source)
    {
        return !string.IsNullOrEmpty(source);
    }

    /// <summary>
    /// Any failure, null included, returns 0.
    /// </summary>
    public static float ToFloat(this string source)
    {
        try
        {
            return float.Parse(source);
        }
        catch
        {
            return 0;
        }
    }
    /// <summary>
    /// Strips non-ASCII characters first, so "3.5°" parses as 3.5 instead of failing.
    /// </summary>
    public static float ToFloatSafe(this string source)
    {
        string str = ToStringUTF8ToASCII(source);
        try
        {
            return float.Parse(str);
        }
        catch
        {
            return 0;
        }
    }
    /// <summary>
    /// Null or empty gives "", and other text is trimmed.
    /// </summary>
    public static string ToStringSafe(this System.Object source)
    {
        if (source == null || string.IsNullOrEmpty(source.ToString()))
            return "";
        return source.ToString().Trim();
    }
    /// <summary>
    /// unicode转汉字
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringParseUnicode(this System.Object source)
    {
        try
        {
            return UnicodeConverter.ToChinese(source.ToStringSafe());
        }
        catch
        {
            // If the conversion throws, the trimmed text is returned unchanged.
            return source.ToStringSafe();
        }
    }
    /// <summary>
    /// UTF-8转ASCII
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringUTF8ToASCII(this string source)
    {
        try
        {
            // Each non-ASCII character becomes one or more UTF-8 bytes that the ASCII decoder
            // turns into '?', which Replace removes. Any real '?' in the input is removed too.
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(source);
            return System.Text.Encoding.ASCII.GetString(bs).Replace("?", "");
        }
        catch
        {
            return source;
        }
    }

    /// <summary>
    /// UTF-16 Unicode转化UTF-8
    /// </summary>
    /// <returns></returns>
    public static string ToStringUnicodeToUTF8(this string source)
    {
        try
        {
            // Converts the UTF-16 bytes to UTF-8 and decodes them back into a string. Any
            // exception, such as one from a null source, returns the source.
            byte[] bs = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.UTF8, System.Text.Encoding.Unicode.GetBytes(source));
            return System.Text.Encoding.UTF8.GetString(bs);
        }
        catch
        {
            return source;
        }
    }

    public class UnicodeConverter
    {
        /// <summary>
        /// 汉字转Unicode 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToUnicode(string str)
        {

            string convertedStr = "";
            var chars = str;
            foreach (var c in chars)
            {
                if (isChinese(c))
                {
                    convertedStr += "\\u" + ToString(c, 16);
                }
                else
                {
                    convertedStr += c;
                }
            }
            return convertedStr;
        }
        /// <summary>
        /// Unicode转汉字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToChinese(string str)
        {
            var resultStr = str;
            var regex = new Regex(@"\\u([0-9A-F]{4})", RegexOptions.IgnoreCase);
            var matches = regex.Matches(resultStr);
            foreach (Match match in matches)
            {
                var sixteenStr = match.Value.Substring("\\u".Length);
                // Lowercased because ToInt(char) maps only 'a'–'z' as letter digits.
                var r = ToChar(sixteenStr.ToLower(), 16).ToString();
                resultStr = resultStr.Replace(match.Value, r);
            }
            return resultStr;
        }
        /// <summary>
        /// 是否是汉字
        /// </summary>
        /// <param name="C"></param>
        /// <returns></returns>
        public static bool isChinese(char C)
        {
            return (0x4E00 <= C && C <= 0x9FBB);
        }
        /// <summary>
        /// n进制转化
        /// </summary>
        /// <param name="num"></param>
        /// <param name="radix"></param>
        /// <returns></returns>

        public static string ToString(int num, int radix = 10)
        {
            // Builds digits from least significant upward by prepending, so 255 in radix 16 gives
            // "ff". Zero or negative input gives "".
            var resultStr = "";
            while (num > 0)
            {
                var yushu = num % radix;
                num /= radix;
                resultStr = ToChar(yushu) + resultStr;
            }
            return resultStr;
        }
        /// <summary>
        /// 数字转化为对应字符
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static char ToChar(int n)
        {
            //对超基极数的处理
            n = n % 36;
            if (n < 10)
            {
                // 48 is the code of '0', and 87 + 10 is the code of 'a'.
                n += 48; //0-9
            }
            else
            {
                n += 87; //a-z
            }
            return (char)n;
        }
        /// <summary>
        /// 字符装换为数字
        /// </summary>
        /// <param name="C"></param>
        /// <returns></returns>
        public static int ToInt(char C)
        {
            // Anything above '9' is read as a lowercase letter, so uppercase input gives wrong
            // values.
            if (C > '9')
            {
                return C - 'a' + 10; //a-z
            }
            return C - '0';//0-9
        }
        /// <summary>
        /// n进制字符串转化字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="radix"></param>
        /// <returns></returns>
        public static char ToChar(string str, int radix)
        {
            var res = 0;
            var chars = str;

            foreach (var c in chars)
            {
                // Horner accumulation: "4e2d" gives ((4·16+14)·16+2)·16+13 = 0x4E2D. The cast
                // keeps only the low 16 bits.
                res = res * radix + ToInt(c);
            }
            return (char)res;
        }
    }

    public static bool IsValid(this string source)
    {
        return !string.IsNullOrEmpty(source);
    }

    public static bool IsMouseRightButton(this PointerEventData eventData)
    {
        // In Unity's standard input module, -2 is the right mouse button (-1 is left, -3 is
        // middle).
        return eventData.pointerId == -2;
    }
    public static string ToStringValue(this Vector2 source)
    {
        // Each axis is rounded, so (1.4, 2.6) gives "1,3".
        return Mathf.Round(source.x) + "," + Mathf.Round(source.y);
    }
    public static float ToFixed(this float source, int num)
    {
        // Rounds by formatting with "F" and num decimals, then parses back through the catching
        // ToFloat(string): 3.14159 with 2 gives 3.14.
        string s = "F" + num;
        return ToFloat(source.ToString(s));
    }
    #region 扩展方法
    /// <summary> 
    /// 用于取得指点list中一段元素  
    /// </summary> 
    /// <param name="theList">传入的list</param> 
    /// <param name="index">要取得的第一个元素，论起于零</param> 
    /// <param name="count">取得的数目</param> 
    /// <returns>返回一个新的List&lt;object&gt;</returns> 
    public static IList GetRange(this IList theList, int index, int count)
    {
        // 指示元素个数的变量。这个比较重要呵呵
        // 论断出这里为何不直接用元素个数，而用此变量，原因是越界。
        var count_es = Mathf.Min(theList.Count, index + count);

        // The end is clamped to the list length, so an oversized count returns fewer items: with 5
        // items, index 3 and count 4, you get items 3 and 4. An index at or past the end gives an
        // empty list.
        IList newList = new System.Collections.Generic.List<object>();

        // 添加指定指定位置的元素到新变量中
        for (int i = index; i < count_es; i++)
        {
            newList.Add(theList[i]);
        }

        return newList;
    }
    /// <summary>
    /// Has an empty body, so calls have no effect.
    /// </summary>
    public static void Debug(this System.Object source)
    {
    }

    #endregion

}
