/*
 * Gets a Texture2D for a path or URL through a coroutine. It checks the in-memory cache
 * ResourceMgr.DicTexs, keyed by a generated file name, then a cached file on disk, then downloads
 * with UnityWebRequest. Downloaded bytes are written to the disk cache by a separate coroutine
 * queued on TaskMgr. Callers get the texture, or null on failure, through the callback.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

public class ImageLoad
{ 
    /// <summary>
    /// Only Resize reads this, as the length of the longer side.
    /// </summary>
    public float ImgMax = 2048f;
    static IEnumerator FileWriteIE(byte[] data, string path, string filepre = "")
    {
        // Waits one frame before FileUtil saves the bytes.
        yield return null;
        yield return FileUtil.FileSavePngFile(data, path, filepre);
    }

    public static IEnumerator LoadImageIE(string saveDirectory, string id, string picpath, Action<Texture2D> callback = null, bool isHashCode = true)
    {
        if (!picpath.IsValid())
        {
            callback?.Invoke(null);
            yield break;
        }
        string urlstr = picpath;
        string currentfilename = "";

        if (isHashCode)
        {
            // A string's GetHashCode may differ from one run to the next; this hash of the path does not.
            int pathHash = BitConverter.ToInt32(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(picpath)), 0);
            var houzui = UTool.GetImageExtensionName(picpath);
            if (houzui.IsValid())
            {
                // The cache name is the hash, then RectTool.RectExOther's result for the path,
                // then the path's extension, with ".jpg" when it has none.
                currentfilename = pathHash + RectTool.RectExOther(picpath) + houzui;
            }
            else
            {
                currentfilename = pathHash + RectTool.RectExOther(picpath) + ".jpg";
            }
        }
        else
        {
            // Without hashing, two paths ending in the same file name share one cache entry and
            // one file.
            currentfilename = Path.GetFileName(picpath);
        }

        var savedirectory = UTool.GetDirectory(saveDirectory, id);
        var filesavepath =  savedirectory + currentfilename;

        if (ResourceMgr.DicTexs.ContainsKey(currentfilename))
        {
            callback?.Invoke(ResourceMgr.DicTexs[currentfilename]);
            yield break;
        }
        // Replaces the process-wide callback so that only certificates with no SSL policy errors
        // are accepted.
        ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(CheckValidationResult);

        urlstr = picpath;
        bool isExistsFile = false;

        if (File.Exists(filesavepath))
        {
            isExistsFile = true;
            urlstr = filesavepath;
        }

        if (!urlstr.IsValid())
        {
            callback?.Invoke(null);
            yield break;
        }


        if (isExistsFile)
        {
            // LoadByIO finishes later and the coroutine ends at once. If the same name was cached
            // in the meantime, the cached texture is passed on and the new one is not stored.
            LoadByIO(urlstr, sp =>
            {
                if (!ResourceMgr.DicTexs.ContainsKey(currentfilename))
                {
                    ResourceMgr.DicTexs.Add(currentfilename, sp);
                    callback?.Invoke(sp);
                }
                else
                {
                    callback?.Invoke(ResourceMgr.DicTexs[currentfilename]);
                }

                sp = null;
            });
            yield break;
        }
        else
        {
            UnityWebRequest request = UnityWebRequest.Get(urlstr);
            request.SendWebRequest();
            // Polls once per frame until the request finishes.
            while (!request.isDone)
            {
                yield return null;
            }
            if (request.isNetworkError || request.isHttpError || request.downloadHandler == null)
            {
                Debug.Log(request.error);
                callback?.Invoke(null);
            }
            else
            {
                // A 1x1 placeholder that LoadImage resizes to the decoded image.
                Texture2D www2 = new Texture2D(1, 1);
                www2.LoadImage(request.downloadHandler.data);
                www2.name = RectTool.CutoutStr_Last(currentfilename, ".");
                // The callback runs before the texture is cached.
                callback?.Invoke(www2);
                if (!ResourceMgr.DicTexs.ContainsKey(currentfilename))
                    ResourceMgr.DicTexs.Add(currentfilename, www2);

                www2 = null;

                // The file is written only when none exists. The write is queued, not done inline.
                if (!File.Exists(filesavepath))
                {
                    TaskMgr.Instance.AddIE(UTool.NewId, FileWriteIE(request.downloadHandler.data, filesavepath));
                }
            }
            request.Dispose();
        }

        // Reached only on the download path; the other paths exit earlier.
        Resources.UnloadUnusedAssets();

    }


    Vector2 Resize(Texture2D tex)
    {
        // The longer side becomes ImgMax and the aspect ratio is kept: 1024x512 gives (2048,
        // 1024).
        if (tex.width <= tex.height)
        {
            return new Vector2(ImgMax * tex.width / tex.height, ImgMax);
        }
        else
        {
            return new Vector2(ImgMax, ImgMax * tex.height / tex.width);
        }
    }

    /// <summary>
    /// async void: reads the whole file, pauses briefly between steps, then decodes it. An
    /// exception here never reaches the caller, and the callback is then not called. The texture
    /// name comes from RectTool.CutoutStr on the path.
    /// </summary>
    async static void LoadByIO(string path, Action<Texture2D> actImg)
    {

        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        fs.Seek(0, SeekOrigin.Begin);
        await new WaitForSeconds(0.01f);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();
        fs.Dispose();
        fs = null;

        await new WaitForSeconds(0.02f);

        var www2 = new Texture2D(1, 1);
        www2.LoadImage(bytes);
        www2.name = RectTool.CutoutStr(path, "/", ".");
        actImg?.Invoke(www2);
        www2 = null;
        await Resources.UnloadUnusedAssets();
    }

    //仅接受校验通过的服务器证书
    private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
    {
        return errors == System.Net.Security.SslPolicyErrors.None;
    }

}
