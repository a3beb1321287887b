using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// 网络请求类（单例）
/// </summary>
public class NetMgr : X_SingletonMonoBehaviour<NetMgr>
{
    /// <summary>
    /// HTTP.GET请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="header"></param>
    /// <param name="callback"></param>
    public void LoadGet(string url, Dictionary<string, string> header, Action<object> callback)
    {
        // Each wrapper only builds the request coroutine and hands it to TaskX to run; the method
        // returns at once and results arrive later through the callbacks.
        new TaskX(HttPItemX.LoadGet(url, header, callback));
    }

    /// <summary>
    /// HTTP.POST请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="param"></param>
    /// <param name="callback"></param>
    public void LoadPost(string url, Dictionary<string, object> param, Action<object> callback)
    {
        // Passes a null header to the four-argument overload, so this form sends no custom
        // headers.
        new TaskX(HttPItemX.LoadPost(url, param, null, callback));
    }

    /// <summary>
    /// HTTP.POST请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="param"></param>
    /// <param name="header"></param>
    /// <param name="callback"></param>
    public void LoadPost(string url, Dictionary<string, object> param, Dictionary<string, string> header, Action<object> callback)
    {
        new TaskX(HttPItemX.LoadPost(url, param, header, callback));
    }

    /// <summary>
    /// HTTP.POST请求（json格式）
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="header"></param>
    /// <param name="processCallback"></param>
    /// <param name="callback"></param>
    public void LoadPost(string url, string data, Dictionary<string, string> header, Action<float> processCallback, Action<object> callback)
    {
        // Unlike the dictionary overloads, data is sent as an already serialised string, and
        // processCallback receives progress values while the request runs.
        new TaskX(HttPItemX.LoadPost(url, data, header, processCallback, callback));
    }

    /// <summary>
    /// HTTP.POST请求（异步等待）
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <param name="header"></param>
    /// <param name="processCallback"></param>
    /// <param name="callback"></param>
    public async void LoadPost_Async(string url, string data, Dictionary<string, string> header, Action<float> processCallback, Action<object> callback)
    {
        // async void means the caller cannot await or observe completion, and an exception thrown
        // by the awaited request is not returned to the caller; results arrive only through
        // callback.
        await HttPItemX.LoadPost(url, data, header, processCallback, callback);
    }

    /// <summary>
    /// 下载TXT文本文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callback"></param>
    public void LoadTxt(string url, Action<object> callback)
    {
        new TaskX(HttPItemX.LoadTxtFile(url, callback));
    }

    /// <summary>
    /// 从HTTP服务器获取数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="savePath"></param>
    /// <param name="processCallback"></param>
    /// <param name="callback"></param>
    /// <param name="callback1"></param>
    public void DownloadData(string url, string savePath, Action<float> processCallback, Action<bool> callback, Action<object> callback1 = null)
    {
        new TaskX(HttPItemX.DownloadFile(url, savePath, processCallback, callback, callback1));
    }

    /// <summary>
    /// 下载二进制数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="callback"></param>
    /// <param name="callback1"></param>
    /// <param name="isSave"></param>
    /// <param name="savePath"></param>
    public void DownDataFile(string url, Action<byte[]> callback, Action<bool> callback1 = null, bool isSave = false,
        string savePath = "")
    {
        // savePath defaults to an empty string and is passed on unchanged together with isSave;
        // HttPItemX.DownDataFile decides what happens when isSave is true and the path is empty.
        new TaskX(HttPItemX.DownDataFile(url, callback, callback1, isSave, savePath));
    }

    /// <summary>
    /// 下载本地文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="processCallback"></param>
    /// <param name="callback"></param>
    /// <param name="callback1"></param>
    public void LoadLocalData(string path, Action<float> processCallback, Action<bool> callback,Action<byte[]> callback1 = null)
    {
        new TaskX(HttPItemX.LoadLocalData(path, processCallback, callback, callback1));
    }

    /// <summary>
    /// AssetBundle资源下载
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback1"></param>
    /// <param name="enDes"></param>
    /// <param name="processCallback"></param>
    /// <param name="callback"></param>
    public void LoadAssetBundle(string path,  Action<AssetBundle> callback1 = null,bool enDes = false,
        Action<float> processCallback = null, Action<bool> callback = null)
    {
        // The argument order differs from this method's own parameter order: callback1 is passed
        // last to HttPItemX.LoadAssetBundle, after enDes, processCallback and callback.
        new TaskX(HttPItemX.LoadAssetBundle(path, enDes, processCallback, callback, callback1));
    }

    /// <summary>
    /// 下载图片+本地缓存
    /// </summary>
    /// <param name="saveDirectory"></param>
    /// <param name="id"></param>
    /// <param name="picpath"></param>
    /// <param name="callback"></param>
    public void LoadImage(string saveDirectory, string id, string picpath, Action<Texture2D> callback)
    {
        // id and saveDirectory are handed to ImageLoad together with picpath;
        // ImageLoad.LoadImageIE decides whether a cached copy is used or the image is downloaded.
        new TaskX(ImageLoad.LoadImageIE(saveDirectory, id, picpath, callback));
    }
}

#region 接口返回封装
/// <summary>
/// 网络请求返回-实体类封装
/// </summary>
/// <typeparam name="T"></typeparam>
public class NetMgrAck<T>
{
    public string result;
    public int error;
    public string msg;
    public T info;
}

/// <summary>
/// 网络请求返回-实体类封装(列表)
/// </summary>
/// <typeparam name="T"></typeparam>
public class NetMgrAckList<T>
{
    /// <summary>
    /// T is the list type itself, for example a List of models, not the element type.
    /// </summary>
    public T list;
    public NetMgrAckList_filter filter;
    public int page_count;
    /// <summary>
    /// record_count is a string here and in the filter, while page_count is an int; the field types
    /// must match the reply's JSON for deserialisation.
    /// </summary>
    public string record_count;
}
/// <summary>
/// NetMgrAckList<T>使用的分页信息
/// </summary>
public class NetMgrAckList_filter
{
    public int page;
    public int page_size;
    public string record_count;
    public int page_count;
}
#endregion

#region 当前项目接口返回封装
/// <summary>
/// 网络请求返回-实体类封装
/// </summary>
/// <typeparam name="T"></typeparam>
public class HTTPPacketAck<T>
{
    /// <summary>
    /// Reply wrapper for this project's API, which uses code and data where NetMgrAck uses error
    /// and info.
    /// </summary>
    public int code;
    public string msg;
    public T data;
}

public class JHTablesList
{
    public class TableClass
    {
        public string name { get; set; }
        /// <summary>
        /// version is a long and is paired with a table name to form one entry of the
        /// synchronisation request.
        /// </summary>
        public long version { get; set; }
        /// <summary>
        /// The only constructor takes arguments, so a serialiser that needs a parameterless
        /// constructor cannot create TableClass from JSON.
        /// </summary>
        public TableClass(string n, long v)
        {
            name = n; version = v;
        }
    }
    public class JsonClass
    {
        public List<TableClass> tables { get; set; }
        public int community { get; set; }
        public string platform { get; set; }
        public int company_id { get; set; }

        /// <summary>
        /// Defaults for a new request: an empty table list, community 1, the app's platform and
        /// company_id -1; the caller fills tables before sending.
        /// </summary>
        public JsonClass()
        {
            tables = new List<TableClass>();
            community = 1;
            platform = AppConst.Platform;
            company_id = -1;
        }
    }
    public class AckData
    {
        /// <summary>
        /// Each property name matches a table name in the synchronisation reply, so renaming a
        /// property breaks mapping for that table.
        /// </summary>
        public List<model_goods> goods { get; set; }

        public List<model_plug_ad> plug_ad { get; set; }

        public List<model_category> category { get; set; }

        public List<model_sample_room> sample_room { get; set; }

        public List<model_sample> sample { get; set; }

        public List<model_client_conf> client_conf { get; set; }

        public List<model_plug_adtype> plug_adtype { get; set; }

        public List<model_house> house { get; set; }

        public List<model_community> community { get; set; }

        public List<model_house_room> house_room { get; set; }

        public List<model_sample_room_config> sample_room_config { get; set; }

        public List<community_building_config> community_building_config { get; set; }

        public List<model_order> order { get; set; }

        public List<model_order_goods> order_goods { get; set; }

        public List<model_panorama> panorama { get; set; }

        public List<model_panorama_room_goods> panorama_room_goods { get; set; }

        public List<model_company> company { get; set; }

        public List<model_region> region { get; set; }

        public List<model_designer> designer { get; set; }

        public List<model_favorites> favorites { get; set; }
    }
}
#endregion
