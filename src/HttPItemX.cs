/*
 * Static coroutine helpers fetch data with UnityWebRequest and report results through callbacks
 * instead of return values, so each one must be driven by a coroutine runner. Every public method
 * first sets CheckValidationResult as the process-wide ServicePointManager certificate callback.
 * It then sends a GET, a PUT turned into a POST, or a form POST, waits until the request is done,
 * and on failure passes null or false to its callbacks. LoadMaterial, LoadGoodsModel and
 * LoadSampleroomModel derive a cache path and a URL from a record and hand both to LoadModel.
 * LoadModel reads the cached file when one exists, builds an asset bundle from the bytes, and
 * queues FileWriteIE through TaskMgr to cache freshly downloaded bytes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Networking;

public class HttPItemX
{
    /// <summary>
    /// Creates the parent directory first, because FileStream throws when it is missing. The bytes
    /// are written on the coroutine's first step, and the stream is released only after the
    /// end-of-frame wait.
    /// </summary>
    private static IEnumerator FileWriteIE(byte[] data,string path)
    {
        string dirPath = Path.GetDirectoryName(path);
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            fs.Write(data, 0, data.Length);
            fs.Close();
            fs.Dispose();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Passes the body to callback and a success flag to callback1. With isSave, a
    /// DownloadHandlerFile streams the body to savePath and the bytes are read back from that file
    /// afterwards. If creating that handler throws, the default in-memory handler stays in place
    /// and the data comes from memory instead.
    /// </summary>
    public static IEnumerator DownDataFile(string url,Action<byte[]> callback, Action<bool> callback1 = null, bool isSave = false, string savePath = "")
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            if (isSave)
            {
                try
                {
                    www.downloadHandler = new DownloadHandlerFile(savePath);
                }
                catch
                {
                    Debug.Log("Not Save:" + url);
                }
            }
            yield return www.SendWebRequest();
            // A body containing "<!DOCTYPE" is an HTML page rather than the expected file, so it
            // counts as failure even with a success status.
            // A file handler keeps the body in the file, so its text and data can't be read.
            bool saved = www.downloadHandler is DownloadHandlerFile;
            if (www.isNetworkError || www.isHttpError || www.downloadHandler == null || (!saved && www.downloadHandler.text!=null && www.downloadHandler.text.Contains("<!DOCTYPE")))
            {
                callback?.Invoke(null);
                callback1?.Invoke(false);
                Debug.Log(www.error);
            }
            else
            {
                callback?.Invoke(saved ? File.ReadAllBytes(savePath) : www.downloadHandler.data);
                callback1?.Invoke(true);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Passes the raw body text to callback, or null on a network or HTTP error. Only the logged
    /// copy goes through ToStringParseUnicode.
    /// </summary>
    public static IEnumerator LoadTxtFile(string url, Action<object> callback)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                callback?.Invoke(www.downloadHandler.text);
                Debug.Log(www.downloadHandler.text.ToStringParseUnicode());
            }
            www.Dispose();
        }
    }
    /// <summary>
    /// Reports downloadProgress every frame until the request is done, then loads the bundle from
    /// memory, first passing the bytes through BundleSys.DesDeFile when enDes is set.
    /// callback(true) fires before the bundle is built, so it only means the download worked.
    /// callback1 later receives abas.assetBundle, which is null if the bytes do not form a valid
    /// bundle.
    /// </summary>
    public static IEnumerator LoadAssetBundle(string url, bool enDes, Action<float> processCallback, Action<bool> callback,Action<AssetBundle> callback1)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            // The request is not yielded directly, so the loop below can sample progress on each
            // frame.
            www.SendWebRequest();
            while (!www.isDone)
            {
                processCallback?.Invoke(www.downloadProgress);
                yield return null;
            }
            if (www.isNetworkError || www.isHttpError || www.downloadHandler == null)
            {
                callback?.Invoke(false);
                callback1?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                // The loop exits without reporting the final value, so progress is set to 1
                // explicitly.
                processCallback?.Invoke(1);
                callback?.Invoke(true);
                AssetBundleCreateRequest abas;
                if (enDes)
                {
                    abas = AssetBundle.LoadFromMemoryAsync(BundleSys.DesDeFile(www.downloadHandler.data));
                }
                else
                {
                    abas = AssetBundle.LoadFromMemoryAsync(www.downloadHandler.data);
                }
                yield return abas;
                callback1?.Invoke(abas.assetBundle);
                abas = null;
            }
            www.Dispose();
        }
    }
    /// <summary>
    /// Uses the same progress loop as LoadAssetBundle but hands the raw bytes to callback1 with no
    /// decoding. It accepts any URL that UnityWebRequest.Get accepts.
    /// </summary>
    public static IEnumerator LoadLocalData(string url, Action<float> processCallback, Action<bool> callback, Action<byte[]> callback1)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.SendWebRequest();
            while (!www.isDone)
            {
                processCallback?.Invoke(www.downloadProgress);
                yield return null;
            }
            if (www.isNetworkError || www.isHttpError || www.downloadHandler == null)
            {
                callback?.Invoke(false);
                callback1?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                processCallback?.Invoke(1);
                callback?.Invoke(true);
                callback1?.Invoke(www.downloadHandler.data);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Streams the body to savePath through DownloadHandlerFile, and on success passes the handler
    /// itself to callback1 rather than its data. Success depends only on network and HTTP errors;
    /// the body is not inspected.
    /// </summary>
    public static IEnumerator DownloadFile(string url, string savePath, Action<float> processCallback, Action<bool> callback, Action<object> callback1)
    {

        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            try
            {
                www.downloadHandler = new DownloadHandlerFile(savePath);
            }
            catch
            {
                Debug.Log("Not Save:" + url);
            }
            www.SendWebRequest();
            
            while (!www.isDone)
            {
                processCallback?.Invoke(www.downloadProgress);
                yield return null;
            }

            if (www.isNetworkError || www.isHttpError )
            {
                callback?.Invoke(false);
                callback1?.Invoke(null);
                Debug.Log(www.error+" : "+url);
            }
            else
            {
                processCallback?.Invoke(1);
                callback?.Invoke(true);
                callback1?.Invoke(www.downloadHandler);
            }
            www.Dispose();
        }
    }
    /// <summary>
    /// Applies any extra headers before sending. The response text, or null on failure, goes to
    /// callback and is also logged.
    /// </summary>
    public static IEnumerator LoadGet(string url,Dictionary<string,string> header, Action<object> callback)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            if (header != null)
            {
                foreach (KeyValuePair<string, string> item in header)
                {
                    www.SetRequestHeader(item.Key, item.Value);
                }
            }
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError || www.downloadHandler == null)
            {
                callback?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                callback?.Invoke(www.downloadHandler.text);
                Debug.Log(www.downloadHandler.text);
            }
            www.Dispose();
        }
    }
    /// <summary>
    /// Sends data as a raw UTF-8 body. Progress is polled every 0.01 seconds rather than every
    /// frame. On failure -1 is reported, so a listener can tell failure apart from completion at 1.
    /// A null data string throws at GetBytes before any request is made.
    /// </summary>
    public static IEnumerator LoadPost(string url, string data, Dictionary<string, string> header, Action<float> processCallback, Action<object> callback)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

        byte[] postBytes = Encoding.UTF8.GetBytes(data);
        using (UnityWebRequest www = UnityWebRequest.Put(url, postBytes))
        {
            // Put carries the raw body; the request itself is a POST.
            www.method = UnityWebRequest.kHttpVerbPOST;
            if (header != null)
            {
                foreach (KeyValuePair<string, string> item in header)
                {
                    www.SetRequestHeader(item.Key, item.Value);
                }
            }
            www.SendWebRequest();
            while (!www.isDone)
            {
                processCallback?.Invoke(www.downloadProgress);
                yield return new WaitForSeconds(.01f);
            }
            if (www.isNetworkError || www.isHttpError || www.downloadHandler == null || www.downloadHandler.data==null)
            {
                processCallback?.Invoke(-1);
                callback?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                processCallback?.Invoke(1);
                callback?.Invoke(www.downloadHandler.text);
            }
            yield return null;
            www.Dispose();
        }
    }

    /// <summary>
    /// Builds a WWWForm from param by calling ToString on each value, so a null value throws before
    /// anything is sent. Header entries are applied after UnityWebRequest.Post has built the
    /// request.
    /// </summary>
    public static IEnumerator LoadPost(string url, Dictionary<string, object> param, Dictionary<string, string> header, Action<object> callback)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;

        WWWForm wwwform = new WWWForm();
        if (param != null)
        {
            foreach (KeyValuePair<string, object> item in param)
            {
                wwwform.AddField(item.Key, item.Value.ToString());
            }
        }
        using (UnityWebRequest www = UnityWebRequest.Post(url,wwwform))
        {
            if (header != null)
            {
                foreach (KeyValuePair<string, string> item in header)
                {
                    www.SetRequestHeader(item.Key, item.Value);
                }
            }
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                callback?.Invoke(null);
                Debug.Log(www.error);
            }
            else
            {
                callback?.Invoke(www.downloadHandler.text);
                Debug.Log(www.downloadHandler.text);
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// Takes the URL from X_SqlMgr.GetSourceUrl, and builds the cache path from the goods directory
    /// for goods_id plus the URL's file-name prefix. The wrapper drops null results, so callback
    /// only sees a loaded asset cast with as Material, which is null if the first asset is not a
    /// Material.
    /// </summary>
    public static IEnumerator LoadMaterial(model_goods data, Action<float> processCallback = null, Action<bool> endCallback = null, Action<Material> callback = null, Action<AssetBundle> callbackBundle = null, bool isDes = true)
    {
        string url = X_SqlMgr.GetSourceUrl(data);
        string fileName = UTool.GetFileNamePrefix(url);
        string path = UTool.GetDirectory(UTool.Directory_Goods, data.goods_id.ToString()) + fileName;
        yield return LoadModel(path,url, processCallback,endCallback, obj => { if (obj != null) callback?.Invoke(obj as Material); }, callbackBundle ,isDes);
    }
    /// <summary>
    /// Uses the same path rules as LoadMaterial, but forwards every result, including null on
    /// failure, cast with as GameObject.
    /// </summary>
    public static IEnumerator LoadGoodsModel(model_goods data, Action<float> processCallback = null, Action<bool> endCallback = null, Action<GameObject> callback = null, Action<AssetBundle> callbackBundle = null, bool isDes = true)
    {
        string url = X_SqlMgr.GetSourceUrl(data);
        string fileName = UTool.GetFileNamePrefix(url);
        string path = UTool.GetDirectory(UTool.Directory_Goods, data.goods_id.ToString()) + fileName;
        yield return LoadModel(path, url, processCallback, endCallback, obj => callback?.Invoke(obj as GameObject), callbackBundle,isDes);
    }
    /// <summary>
    /// Caches under the scene directory keyed by sample_id and gives no asset callback. Only
    /// callbackBundle gets a result, and in that case LoadModel leaves the bundle loaded.
    /// </summary>
    public static IEnumerator LoadSampleroomModel(model_sample_room data, Action<float> processCallback = null, Action<bool> endCallback = null, Action<GameObject> callback = null, Action<AssetBundle> callbackBundle =null, bool isDes = true)
    {
        string url = X_SqlMgr.GetSourceUrl(data);
        string fileName = UTool.GetFileNamePrefix(url);
        string path = UTool.GetDirectory(UTool.Directory_Scene, data.sample_id.ToString()) + fileName;
        yield return LoadModel(path, url, processCallback, endCallback, null, callbackBundle,isDes);
    }

    /// <summary>
    /// Loads from the cached file at path when it exists, otherwise from url, and afterwards writes
    /// newly downloaded bytes to path. With a cached file and no asset or bundle callback, it only
    /// reports completion. Without a cached file it still downloads in that case, which fills the
    /// cache. Bytes are decrypted with AssetBundleSes.Decrypt when isDes is set, but the raw
    /// downloaded bytes are what get cached.
    /// </summary>
    public static IEnumerator LoadModel(string path,string url, Action<float> processCallback,Action<bool> endCallback, Action<object> callback, Action<AssetBundle> callbackBundle, bool isDes)
    {
        System.Net.ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
        bool isEx = false;
        // isEx marks a cache hit, which stops the cached file from being written back onto itself
        // at the end.
        if (GameObjectEx.IsValid(path))
        {
            if (File.Exists(path))
            {
                isEx = true;
                // The cached file is still read through UnityWebRequest, using the location
                // UTool.GetLocalLoadFile returns for path, so both sources share the code below.
                url = UTool.GetLocalLoadFile(path);
                if (callbackBundle == null && callback == null)
                {
                    processCallback?.Invoke(1);
                    endCallback?.Invoke(true);
                    yield break;
                }
            }
        }
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.SendWebRequest();
        
        while (!request.isDone)
        {
            processCallback?.Invoke(request.downloadProgress);
            yield return new WaitForEndOfFrame();
        }
        // Failure still reports progress 1, so a progress listener always sees the load finish.
        if (request.isNetworkError || request.isHttpError || request.downloadHandler == null || request.downloadHandler.data == null)
        {
            processCallback?.Invoke(1);
            endCallback?.Invoke(false);
            callback?.Invoke(null);
            callbackBundle?.Invoke(null);
            Debug.Log(request.error);
        }
        else
        {
            if (callbackBundle != null || callback != null)
            {
                byte[] bytes = request.downloadHandler.data;
                if (isDes)
                {
                    bytes = AssetBundleSes.Decrypt(request.downloadHandler.data);
                    yield return new WaitForEndOfFrame();
                }
                // LoadFromMemory is synchronous. The yields around it spread decryption, bundle
                // loading and asset extraction over separate frames.
                AssetBundle bundle = AssetBundle.LoadFromMemory(bytes);
                yield return new WaitForEndOfFrame();
                if (bundle != null)
                {
                    // Only the first asset is handed out; a bundle with no assets makes the index
                    // throw.
                    callback?.Invoke(bundle.LoadAllAssets()[0]);
                    yield return new WaitForEndOfFrame();
                    try
                    {
                        // With an asset callback, the bundle is unloaded with false, which keeps
                        // the returned asset alive, and callbackBundle then receives null. Only
                        // without an asset callback does callbackBundle get the live bundle.
                        if (callback != null)
                        {
                            bundle.Unload(false);
                            bundle = null;
                        }
                    }
                    catch
                    {
                        Debug.Log("Not Unload!");
                    }
                }
                else
                {
                    callback?.Invoke(null);
                }
                callbackBundle?.Invoke(bundle);
            }
            processCallback?.Invoke(1);
            endCallback?.Invoke(true);
            // The downloaded bytes are captured as an argument when FileWriteIE is created, so the
            // queued write still has them after request.Dispose runs below.
            if (!isEx)
            {
                X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(UTool.NewId, FileWriteIE(request.downloadHandler.data, path), 0, true);
            }
        }
        request.Dispose();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Accepts a server certificate only when no SSL policy error was reported. A name mismatch, an
    /// untrusted chain or a missing certificate therefore fails the connection.
    /// </summary>
    static private bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }
}
