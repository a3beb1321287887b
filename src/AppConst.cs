/*
 * Holds application-wide settings as static members of one class: release and debug switches,
 * numeric ids, string keys, directory names, endpoint strings and screen defaults. The const
 * members are fixed at compile time, while the static fields can be reassigned at runtime, and the
 * properties read those fields on every access. URL and C_URL pick an endpoint from UserNet and
 * UserCNet each time they are read, so assigning those fields switches the server for every later
 * caller. outerWritePath resolves a writable folder from Application.platform and returns it with
 * a trailing slash in every case.
 */
using System.IO;
using UnityEngine;

public class AppConst
{
    #region APP发布配置

    public static bool isRelease = true; // 不给C开放的东西，都要为release
    
    public static bool isWebShow = true; // 是否显示充值的web

    public static bool IsFirstOpen = true;

    public static long appId = 0; //接入mob集成验证码SDK;

    public static string appNewVersion = ""; // 当有App更新指示时，会不为空

    public static bool DebugTestAsset = false; //打AB包的时候，为了测试bundle效果方便，可以从本地获取，发布时注意关闭;

    public static bool deleteAllData = true; //作为用户切换账号时，本地数据是否清空，一般在发布时设置为true;
    #endregion

    #region 工程参数设置

    public const bool needClearBtn = true; //清理按钮开关;

    /// <summary>
    /// 加载模式：true为加载(Application.dataPath + "/" + AppConst.AssetDir + "/" + AppConst.AppName + "/")目录下的AB包，
    /// false为加载Assets/JHframework/Resources/目录下未打包的Prefab模型，主要用于调试模式，方便调试模型效果。
    /// </summary>
    public const bool UpdateMode = false;

    public const int TimerInterval = 1; //计时器
    public const int GameFrameRate = 60; //游戏帧频

    public const int company_id = -1; //公司参数,为负值时，不使用公司参数;
    public const int company_id_JH = 32;

    public const int floorId = 183; // 地面+tv材质;

    public const int wallId = 189; // 这段时间未使用材质传值接口;

    public const string DefaultMat = "floorMaterialId"; //设置材质物品的全局参数搜索value;

    public const string DefaultBaseBoardMat = "baseboardMaterialId";

    public const float ScreenPixel2World = 100;


    public const string RemeberSoftLastTime = "RemeberSoftLastTime"; //计时平台;

    public const string BuildsDir = "Builds";
    public const string AppName = "JHframework";
    public const string AppPrefix = "JHframework_"; //Json和Asset的前缀;
    public const string ExtName = ".unity3d";
    public const string AssetDir = "AssetBundle";
    public const string DataDir = "data"; // 文件存储目录;

    public const int FixedRotateAngle = 45; //sprite旋转角度，HorizontalRollerView方法;

    //首购测试

    public const string KanjiaUrl_C = "http://kanjia-test.example/api/app.json.php"; //iOS test

    public const string KanjiaUrl = "https://www.shop-a.example/api/app.json.php"; //正式版 ios

    public const string Url = "http://www.home-b.example/api";

    public const string TestUrl = "http://192.168.0.99:97/api";

    public const string IPV6_url = "http://[2001:2:0:aab1:119e:f379:ff83:b1b3]:97/api"; //IPV6，eap测试用;

    public const string C_Url = "http://shop.home-b.example/api.php"; //C-工具-全局用;

    public const string C_TestUrl = "";
    public const string C_IPV6_url = "";
    public const string C_appkey = "YOUR_C_APPKEY";

    public const string X_Url = "http://shop.home-b.example/"; //小程序会不一样;

    public static string URL
    {
        get
        {
            // lan and wan share the main Url, and any value outside the four listed cases also
            // falls back to Url. For example, with UserNet set to NetType.test, URL returns
            // TestUrl.
            switch (UserNet)
            {
                case NetType.lan:
                case NetType.wan:
                    return Url;
                case NetType.ipv6:
                    return IPV6_url;
                case NetType.test:
                    return TestUrl;
                default:
                    return Url;
            }
        }
    }

    public static string C_URL
    {
        get
        {
            // Only lan, wan and unlisted values yield C_Url. ipv6 and test return an empty string,
            // so callers receive "" when UserCNet holds either of them.
            switch (UserCNet)
            {
                case NetType.lan:
                case NetType.wan:
                    return C_Url;
                case NetType.ipv6:
                    return "";
                case NetType.test:
                    return "";
                default:
                    return C_Url;
            }
        }
    }

    /// <summary>
    /// Both default to wan, so URL and C_URL return Url and C_Url until some code reassigns them.
    /// </summary>
    public static NetType UserNet = NetType.wan;
    public static NetType UserCNet = NetType.wan;
    public static string ResPassward = "YOUR_RES_PASSWORD";

    /// <summary>
    /// 场景模式
    /// </summary>
    public const int furnitrueId = 1546; //家具id

    public const int adornId = 1569; //摆饰

    public const int buildingsId = 1570; //建材id

    public const int electricEId = 1605; //建材-电工

    public const int kitchenBId = 1606; // id

    public static float ScrrenWidth = 2048;
    public static float ScrrenHeigh = 1536;


    public static float StatusHeight = 80;


    /// <summary>
    /// 初始化解包
    /// </summary>
    public static int sdkIni = 0;

    public static string Platform // 相当于平台根目录下，各个平台的文件夹
    {
        get
        {
            // The value does not depend on the running platform, so every build reports the same
            // folder name.
            return "android"; //UNITY平台都是android;
        }
    }

    /// <summary>
    /// Built once from Application.dataPath, when the class's static fields are first initialized.
    /// </summary>
    public static string FrameworkRoot = Application.dataPath + "/JHframework";
    public static string IsFirstInstall = "IsFirstInstall";
    public static string SkinXml = "Skin.xml";
    public static string IsFisrtDown = "IsFisrtDown";


    public static string Version = "0"; //版本号;apk下载到独立目录下，覆盖安装可以保持内存;

    /// <summary>
    /// Only the Windows player creates the folder. Editors return a path next to the
    /// data folder without creating it, and Android and other platforms use persistentDataPath.
    /// </summary>
    public static string outerWritePath
    {
        get
        {
            // The editor paths drop "/Assets" from dataPath to reach the project folder and then
            // append "/Data/". For example, "C:/Proj/Assets" becomes "C:/Proj/Data/". Replace
            // removes every occurrence of "/Assets", not only the last one.
            RuntimePlatform plat = Application.platform;
            switch (plat)
            {
                case RuntimePlatform.OSXEditor:
                    return Application.dataPath.ToString().Replace("/Assets", "") + "/Data/";
                // iOS uses the temporary cache folder rather than persistentDataPath.
                case RuntimePlatform.IPhonePlayer:
                    return Application.temporaryCachePath + "/";
                case RuntimePlatform.WindowsEditor:
                    return Application.dataPath.ToString().Replace("/Assets", "") + "/Data/";
                case RuntimePlatform.WindowsPlayer:
                    string dataPath = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/";
                    if (Directory.Exists(dataPath) == false)
                        Directory.CreateDirectory(dataPath);
                    return dataPath;
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/";
                default:
                    return Application.persistentDataPath + "/";
            }
        }
    }

    #endregion
}

/// <summary>
/// Which server endpoint AppConst.URL and C_URL use.
/// </summary>
public enum NetType
{
    lan,
    wan,
    ipv6,
    test,
}
