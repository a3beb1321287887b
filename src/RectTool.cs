/*
 * Static helpers shared across the UI and models. matDic is a shared material cache filled by
 * MaskX. The other groups cover money and price text, list matching, Unix time and date
 * conversion, and substring cutting between markers. Models are walked to refresh their shaders
 * and shadow settings. There are also file MD5 hashing, encoding conversions and ARGB color
 * packing.
 */
using LitJson;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class RectTool : MonoBehaviour
{
    private static Dictionary<string, Material> _matDic;
    /// <summary>
    /// The dictionary is created on first read. Assigning null through the setter makes the next
    /// read start an empty cache.
    /// </summary>
    public static Dictionary<string, Material> matDic
    {
        get
        {
            if (_matDic == null)
                _matDic = new Dictionary<string, Material>();
            return _matDic;
        }
        set
        {
            _matDic = value;
        }
    }
    /// <summary>  
    /// 数字转换为以“，”分隔的金额字符串  
    /// 例：999999999 to 999,999,999  
    /// </summary>  
    /// <param name="num"></param>  
    /// <returns></returns>  
    public static string NumToMoney(int num)
    {
        string str = "";
        string srcNumStr = num.ToString();
        int strLen = srcNumStr.Length; // 字符串长度  
        int dxwLen = 0; // 当前小数位长度  
        // For a negative number, srcNumStr starts with '-'. strLen drops it so the loop reads
        // digits only, and the sign is put back at the end: -1234 gives "1,234" and then "-1,234".
        if (num < 0) // 负数不计符号位  
        {
            --strLen;
        }
        else if (num == 0)
        {
            return "0";
        }
        for (int i = 0; i < strLen; i++) // 依次为每个数字前添加04位分隔符(',')  
        {
            ++dxwLen;
            // dxwLen counts digits since the last comma, reading from the right. For 1234567, the
            // digits 7, 6, 5 give "567", 4 gives "4,567", and 1 gives "1,234,567".
            if (dxwLen > 3) // 每满3位后再添加数字时先添加分隔符  
            {
                str = "," + str;
                dxwLen = 1;
            }
            str = srcNumStr.Substring(srcNumStr.Length - 1 - i, 1) + str;
        }
        if (num < 0)
            str = "-" + str;
        return str;
    }

    /// <summary>
    /// 是否里面的List中的参数有包括当前的list
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool Intersect(List<int> list, List<string> list1)
    {
        // Matching is by the int's decimal text, so an entry "07" in list1 does not match 7. An
        // empty list gives false.
        for (int i = 0; i < list.Count; i++)
        {
            if (list1.Contains(list[i].ToString()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first element of list, in list order, that also occurs in list1. -1 means no
    /// match, which cannot be told apart from a matched -1.
    /// </summary>
    public static int Intersect(List<int> list, List<int> list1)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list1.Contains(list[i]))
            {
                return list[i];
            }
        }
        return -1;
    }

    /// <summary>
    /// b adds the 元 suffix after the number. The string overload below does the same with text as
    /// given.
    /// </summary>
    public static string EscToSellPrice(int n, bool b = true)
    {
        if (b)
            return "¥：" + n.ToString() + "元";
        else
            return "¥：" + n.ToString();
    }
    public static string EscToSellPrice(string n, bool b = true)
    {
        if (b)
            return "¥：" + n + "元";
        else
            return "¥：" + n;
    }
    public static Vector2 TexScale(Vector2 v2, Vector2 v2_1)
    {
        // v2 is scaled to fit v2_1: to its height when narrower, else to its width. For example,
        // (100,200) in (300,300) gives (150,300), and (200,100) gives (300,150).
        if (v2.x / v2.y < v2_1.x / v2_1.y)
        {
            return new Vector2(v2_1.y * v2.x / v2.y, v2_1.y);
        }
        return new Vector2(v2_1.x, v2_1.x * v2.y / v2.x);
    }

    /// <summary>
    /// 传入格式1,3,5返回一个list，只支持int类型
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<int> RectInt(string str, char cha = ',')
    {
        List<int> reList = new List<int>();
        // Empty tokens are dropped, so "1,,3," gives [1,3]. int.Parse throws on any token that is
        // not an integer.
        string[] reString = str.Split(new char[] { cha }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < reString.Length; i++)
        {
            reList.Add(int.Parse(reString[i]));
        }
        return reList;
    }

    public static long GetTimeStamp(bool bflag = true)
    {
        // Returns seconds (true) or milliseconds (false) since the Unix epoch in UTC.
        // Convert.ToInt64 rounds to the nearest value rather than truncating.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    /// <summary>
    /// The epoch is converted to local time once, when the class is initialised. The three
    /// UnixTimeToDate variants add to it, so their dates are local dates.
    /// </summary>
    private static DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

    /// <summary>
    /// UNxi时间戳转换成时间
    /// </summary>
    /// <param name="timpStamp"></param>
    /// <returns></returns>
    public static string UnixTimeToDate(long timpStamp)
    {
        // There are 10,000,000 ticks per second, so the timestamp is read as seconds. 86400 gives
        // the day after the epoch.
        long lTime = timpStamp * 10000000;
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow).ToString("yyyy年MM月dd日");
    }
    public static string UnixTimeToDate_A(long timpStamp)
    {
        long lTime = timpStamp * 10000000;
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow).ToString("yyyy-MM-dd");
    }
    public static string UnixTimeToDate_B(long timpStamp)
    {
        long lTime = timpStamp * 10000000;
        TimeSpan toNow = new TimeSpan(lTime);
        return dtStart.Add(toNow).ToString("yyyy/MM/dd");
    }
    public string GetSecondString(int second)
    {
        // Hours are not wrapped at 24, so 90061 gives "25:01:01".
        return string.Format("{0:D2}", second / 3600) + ":" + string.Format("{0:D2}", (second % 3600) / 60) + ":" + string.Format("{0:D2}", second % 60);
    }

    public static DateTime ConvertIntDateTime(double d)
    {
        DateTime time = System.DateTime.MinValue;
        // Uses the same local-time epoch as ConvertDateTimeInt, so the two methods invert each
        // other.
        DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));
        time = startTime.AddSeconds(d);
        return time;
    }

    public static double ConvertDateTimeInt(System.DateTime time)
    {
        DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (time - startTime).TotalSeconds;
    }

    /// <summary>
    /// DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public static long DateTimeToUnixTimestamp(DateTime dateTime)
    {
        // Unix timestamp is seconds past epoch
        DateTime _startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        // The epoch takes the input's Kind. DateTime subtraction compares ticks without converting
        // time zones, so the input is measured as given.
        return Convert.ToInt64((dateTime - _startTime).TotalSeconds);
    }

    public static DateTime UnixTimestampToDateTime(DateTime target, long timestamp)
    {
        // target only supplies the Kind, and its own date is not used.
        DateTime _startTime = new System.DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
        var date = _startTime.AddSeconds(timestamp);
        return date;
    }
    /// <summary>  
    /// 解析Str  
    /// </summary>  
    /// <param name="str"></param>  
    /// <returns></returns>  
    public static string ParsePageByStr(string str, string shou, string wei)
    {
        if (!str.IsValid())
            return "";
        // shou and wei go into the regex unescaped, so characters such as '.' or '(' act as
        // pattern syntax. \S+? takes the shortest non-space run between them. Every inner part is
        // joined: "<a>x</a> <a>y</a>" gives "xy".
        string pattern = shou + @"\S+?" + wei;
        MatchCollection mc = new Regex(pattern).Matches(str);
        string result = "";
        for (int i = 0; i < mc.Count; i++)
        {
            string resource = mc[i].Value.Substring(shou.Length, mc[i].Value.Length - shou.Length - wei.Length);
            result += resource;
        }
        return result;
    }
    public static string CutoutStr(string str, string shou, string wei)
    {
        if (!str.IsValid())
            return "";
        // A marker found at index 0 is treated the same as no marker: in both cases the first
        // shou.Length characters are skipped. For "k=v;x" with "=" and ";", the content is "v;x"
        // and the result is "v".
        int nShou = str.LastIndexOf(shou);
        nShou = nShou <= 0 ? 0 : nShou;
        string content = str.Substring(nShou + shou.Length, str.Length - nShou - shou.Length);
        int nWei = content.IndexOf(wei);
        // When wei is absent or is the first character, the whole remainder is returned.
        nWei = nWei <= 0 ? content.Length : nWei;
        return content.Substring(0, nWei);
    }

    public static string CutoutStr_Last(string str, string wei)
    {
        if (!str.IsValid())
            return "";
        int nWei = str.IndexOf(wei);
        // Uses the same rule: "a.b" cut at "." gives "a", while a string with no match, or a match
        // at index 0, comes back whole.
        nWei = nWei <= 0 ? str.Length : nWei;
        return str.Substring(0, nWei);
    }

    public static string CutoutStr_First(string str, string shou)
    {
        if (!str.IsValid())
            return "";
        int nShou = str.LastIndexOf(shou);
        // Unlike CutoutStr, a missing marker returns str unchanged, and a match at index 0 is
        // honoured.
        if (nShou < 0)
        {
            return str;
        }

        return str.Substring(nShou + shou.Length, str.Length - nShou - shou.Length);
    }

    public static string AddSymbol(string str, string sym)
    {
        // Invalid input gives "" rather than sym alone.
        if (str.IsValid())
            return str + sym;
        return "";
    }

    public static void UpdateModelMat(GameObject obj)
    {
        // Nodes with children are recursed into, which runs RectMat on them first. Leaves are
        // handled directly, so each descendant is processed once.
        RectMat(obj);
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            if (obj.transform.GetChild(i).childCount > 0)
            {
                UpdateModelMat(obj.transform.GetChild(i).gameObject);
            }
            else
            {
                RectMat(obj.transform.GetChild(i).gameObject);
            }
        }
    }

    public static void UpdateImgMat(ref RawImage image)
    {
        string name = image.material.shader.name;
        // Assigns the shader found by its own name back to the material.
        image.material.shader = Shader.Find(name);
    }

    public static void RectMat(GameObject obj)
    {
        if (obj.GetComponent<MeshRenderer>())
        {
            for (int i = 0; i < obj.GetComponent<MeshRenderer>().materials.Length; i++)
            {
                var shadername = obj.GetComponent<MeshRenderer>().materials[i].shader.name;
                // Standard materials move to JH_StandardT when IsTransparent says so, and to
                // JH_Standard otherwise.
                if (shadername == "Standard")
                {
                    var b_t = IsTransparent(obj.GetComponent<MeshRenderer>().materials[i]);
                    obj.GetComponent<MeshRenderer>().materials[i].shader = b_t ? Shader.Find("JH_StandardT") : Shader.Find("JH_Standard");
                }
                else if (shadername == "JH_Standard")
                {
                    // A JH_Standard material is switched to Standard and back, so its shader is
                    // assigned afresh.
                    obj.GetComponent<MeshRenderer>().materials[i].shader = Shader.Find("Standard");
                    obj.GetComponent<MeshRenderer>().materials[i].shader = Shader.Find("JH_Standard");
                }
                else if (shadername == "JH_StandardT")
                {
                    obj.GetComponent<MeshRenderer>().materials[i].shader = Shader.Find("JH_StandardT");
                }
            }
            //阴影代码
            obj.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
            // Two-sided shadow casting and shadow receiving are set only on objects that have a
            // MeshRenderer.
            obj.GetComponent<MeshRenderer>().receiveShadows = true;
        }
    }

    /// <summary>
    /// //判断是否是透明材质
    /// </summary>
    /// <param name="mat"></param>
    /// <returns></returns>
    public static bool IsTransparent(Material mat)
    {
        // Any non-zero _Mode counts as transparent. Otherwise the shader name is checked for
        // "Transparent", which is case-sensitive.
        if (mat.HasProperty("_Mode")  && mat.GetFloat("_Mode") != 0)
        {
            return true;
        }
        if (mat.shader.name.Contains("Transparent"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 获取文件md5
    /// </summary>
    /// <param name="fileName"></param>
    public static string GetMD5HashFromFile(string fileName)
    {
        try
        {
            // FileMode.Open throws if the file is missing. Any failure is rethrown as a plain
            // Exception carrying only the original message.
            FileStream file = new FileStream(fileName, System.IO.FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(file);
            file.Close();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // X2 writes each byte as two uppercase hex digits, so a 16-byte MD5 becomes 32
                // characters.
                sb.Append(retVal[i].ToString("X2"));
            }

            file = null;
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
        }
    }

    //ascii和utf8互相转换
    //ASCII ➜ UTF8
    public static string ASCIIToUTF8String(string input)
    {
        // ASCII encoding turns each non-ASCII character into '?', so the result is the input with
        // those characters replaced.
        byte[] asciiBytes = Encoding.ASCII.GetBytes(input);
        return Encoding.UTF8.GetString(asciiBytes);
    }

    //UTF8 ➜ ASCII
    public static string UTF8ToASCIIString(string input)
    {
        // Non-ASCII characters become multi-byte UTF-8, and each such byte decodes as '?', so "é"
        // gives "??".
        byte[] asciiBytes = Encoding.UTF8.GetBytes(input);
        return Encoding.ASCII.GetString(asciiBytes);
    }
    public static void RectImg()
    {

    }


    public static string RectExOther(string str)
    {
        // Removes every '/', ':' and '.', so "a/b:c.d" gives "abcd".
        return str.Replace("/", "").Replace(":", "").Replace(".", "");
    }

    public static uint ColorToUint(Color color)
    {
        // Packs the channels as ARGB, one byte each, with each channel multiplied by 255 and
        // truncated. Opaque red (1,0,0,1) gives 0xFFFF0000.
        return (uint)(color.a * 255) * 16777216 + (uint)(color.r * 255) * 65536 + (uint)(color.g * 255) * 256 + (uint)(color.b * 255);
    }

    public static List<object> RectObj<T>(List<T> _list)
    {
        // Copies the elements in order into a new List<object>, and value types are boxed.
        List<object> _listObj = new List<object>();
        for (int i = 0; i < _list.Count; i++)
        {
            _listObj.Add(_list[i]);
        }
        return _listObj;
    }
}
