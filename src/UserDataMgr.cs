/*
 * Persists one PlayerMemoryInfo as JSON in PlayerPrefs, and keeps Token and Community in static
 * fields for the session.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using static MessageC;

public static class UserDataMgr
{
    public static string Token = "";
    public static int Community = 1;
    public static PlayerMemoryInfo PlayerMemory
    {
        // Each read deserializes a new object, so changing a field on the result saves nothing.
        // Read it into a variable, change it, and assign it back through the setter. A missing key
        // yields the empty string, and then a default object is returned.
        get
        {
            string version1 = PlayerPrefs.GetString("PlayerMemoryInfo");
            if (version1 == "" || version1 == null)
            {
                return new PlayerMemoryInfo();
            }
            else
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerMemoryInfo>(version1);
            }
        }
        set
        {
            PlayerPrefs.SetString("PlayerMemoryInfo", Newtonsoft.Json.JsonConvert.SerializeObject(value));
        }
    }
}

#region 玩家属性
/// <summary>
/// 玩家属性
/// </summary>
public class PlayerMemoryInfo
{
    /// <summary>
    /// Json.NET builds the object with these initializers and sets only the fields present in the
    /// JSON, so a field absent from saved data keeps the default given here.
    /// </summary>
    public bool IsFirstOpenApp = true;
    public bool IsFirstLogin = true;
    public int appVersion;
    public long lastGoodsTableVersion;
    public long lastCategoryTableVersion;
    public string account = "";
    public string password = "";

    public int accountId;

    public int accountType = 200;

    public string nickname = "";
    public string headpic = "";
    public long lastUpdateVersionTime;
    public bool sex;
    public int companyId;
    public string Token = "";

    public string style = "北欧风格";
    public string color = "莫兰迪色系";

    public bool MesPush = true;


    public bool IsFirstLoadSql = true;
    public bool IsFirstSelectLike = true;
    public bool IsFirstUseAR = true;

    public string searchs = "";

    public string ShareSdkSet = "";
    public string APPSet = "";

    public string sql = "";
    public bool HomeModelLoad;
}
#endregion
