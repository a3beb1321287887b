/*
 * Static base addresses and local paths for asset bundles and resources. The three LOCAL_MADE
 * values are recomputed on every read by replacing "/Assets" in the project data path. Every other
 * field is built once when the class is first used, so later changes to SERVER_PATH_A do not reach
 * fields already derived from it.
 */
using UnityEngine;


public class UrlUtil
{
    public static string SERVER_PATH_A = "http://www.appres.example/down/appRes/appUpdate/demoapp/demoapp_test";
    public static string SERVER_RES_URL = SERVER_PATH_A + "/res/android/";
    public static string LOCAL_MADE_ANDROID => Application.dataPath.Replace("/Assets", "/AssetBundles/android/");
    public static string LOCAL_MADE_IOS => Application.dataPath.Replace("/Assets", "/AssetBundles/ios/");
    public static string LOCAL_MADE => Application.dataPath.Replace("/Assets", "/AssetBundles/");
    public static string LOCAL_RES_URL = Application.streamingAssetsPath + "/android/";  //本地的RES/
    public static string LOCAL_RES_PATH = Application.persistentDataPath + "/data/res/android/";
    public static string LOCAL_URL = Application.streamingAssetsPath + "/";
    public static string LOCAL_PATH = Application.persistentDataPath + "/";
    public static string LOCAL_PATH_DATA = Application.persistentDataPath + "/Data/";
    public static string LOCAL_PATH_GEN = Application.persistentDataPath + "/";
    public static string SERVER_RES = SERVER_PATH_A + "/res/";
    public static string SERVER_RES_DLL = SERVER_PATH_A + "/res/dll_android/";
}
