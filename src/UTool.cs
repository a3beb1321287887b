/*
 * Static helpers for data-folder paths, timestamps, ids, delays and file-name checks. Directory
 * names are combined into folders under the persistent data path. NewId joins the current
 * millisecond timestamp with a four-digit counter kept in static fields, so callers such as
 * TransDoing get long ids without a shared registry. WaitForSeconds gives a Task-based delay, and
 * two string helpers pick out an image extension or the part after the last slash.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UnityEngine;
using System;

public class UTool : MonoBehaviour
{  
    public static string Directory_Ad = "ad";
    public static string Directory_Goods = "goods";
    public static string Directory_Scene = "scene";
    public static string Directory_product = "product";
    public static string Directory_Cache = "cache";
    public static string Directory_Panorama = "panorama";
    public static string Directory_Db = "db";

    #region 独家生成的id算法
    private static long _ts = -1;
    private static int _newId_s = 1000;
    /// <summary>
    /// The counter restarts at 1000 on each new timestamp and is incremented before use, so the
    /// first suffix per millisecond is 1001. Past 9999 it returns 1000, giving 9000 distinct
    /// suffixes per millisecond.
    /// </summary>
    private static int NewId_s(long ts)
    {
        if (_ts != ts)
        {
            _newId_s = 1000;
            _ts = ts;
        }
        _newId_s++;
        if (_newId_s > 9999)
        {
            _newId_s = 1000;
        }
        return _newId_s;
    }
    /// <summary>
    /// 生成的id
    /// </summary>
    public static long NewId
    {
        get
        {
            long a = UTool.GetTimeStamp(false);
            // Decimal concatenation, not addition: timestamp 123 with suffix 1001 gives 1231001.
            return long.Parse(a.ToString() + UTool.NewId_s(a).ToString());
        }
    }
    #endregion
    /// <summary>
    /// The default returns seconds; pass false for milliseconds. Convert.ToInt64 rounds to nearest
    /// rather than truncating.
    /// </summary>
    public static long GetTimeStamp(bool bflag = true)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);  // 这个DateTime必须是UTC的
        long ret;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }
    /// <summary>
    /// 秒
    /// </summary>
    /// <param name="d"></param>
    public static Task WaitForSeconds(double d)
    {
        // Awaited by X_UIBase.OpenUILater; it does not follow Unity's time scale.
        return Task.Delay(TimeSpan.FromSeconds(d));
    }

    public static string GetLocalLoadFile(string fileName)
    {
        return "file://" + fileName;
    }
    /// <summary>
    /// 获取下载文件路径地址
    /// </summary>
    /// <param name="childDirName"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetDirectory(string childDirName,string id="common")
    {
        string dirPath = "";
        // With childDirName "goods" and id "42" the result ends in "/data/goods/42/", always with
        // a trailing slash.
        dirPath = Application.persistentDataPath + "/data/" + childDirName + "/"+ id+"/";

        if (GameObjectEx.IsValid(dirPath) && !Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }

        return dirPath;
    }

    /// <summary>
    /// 获取图片的后缀
    /// </summary>
    /// <param name="fiilfunnpath"></param>
    /// <returns></returns>
    public static string GetImageExtensionName(string fiilfunnpath)
    {
        if (fiilfunnpath == "" || fiilfunnpath == null)
        {
            return "";
        }
        // Plain substring tests in this order, case-sensitive: "photos/jpg_a.png" returns ".jpg"
        // and "a.Png" returns "".
        if (fiilfunnpath.Contains("jpg"))
        {
            return ".jpg";
        }
        else if (fiilfunnpath.Contains("JPG"))
        {
            return ".JPG";
        }
        else if (fiilfunnpath.Contains("png"))
        {
            return ".png";
        }
        else if (fiilfunnpath.Contains("PNG"))
        {
            return ".PNG";
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// 获取文件名前缀
    /// </summary>
    /// <param name="fiilfunnpath"></param>
    /// <returns></returns>
    public static string GetFileNamePrefix(string fiilfunnpath)
    {
        if (fiilfunnpath == "" || fiilfunnpath == null)
        {
            return "";
        }
        // Returns everything after the last '/', extension included; with no '/' LastIndexOf gives
        // -1, so the whole string comes back.
        int lastPos = fiilfunnpath.LastIndexOf("/") + 1;        
        return fiilfunnpath.Substring(lastPos);
    }




}
