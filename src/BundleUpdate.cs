using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the app's window and data bundles, from the update folder when an update was downloaded
/// there, else from the bundles shipped with the app; and checks the server for updated bundles.
/// </summary>
public class BundleUpdate : X_SingletonMonoBehaviour<BundleUpdate>
{
    /// <summary>
    /// The bundle update list, on the server and, once an update is done, in LOCAL_RES_PATH.
    /// </summary>
    public static string VersionFile = AppConst.AppPrefix + "version.json";

    /// <summary>
    /// Bundles kept loaded (keepLoaded), so their assets stay available to the bundles after them.
    /// </summary>
    static Dictionary<string, AssetBundle> keptBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Loads bundle name and calls back with its main asset, instantiated when asked, or with null
    /// when the bundle or the asset is missing. keepLoaded leaves the bundle loaded (shared data
    /// such as base_data); otherwise it is unloaded once its asset has been taken.
    /// </summary>
    public static void LoadAsync(string name, bool keepLoaded = false, bool instantiate = true, Action<GameObject> callback = null)
    {
        if (keptBundles.TryGetValue(name, out AssetBundle kept))
        {
            GameObject asset = TakeAsset(name, kept, false, instantiate);
            callback?.Invoke(asset);
            return;
        }
        Instance.StartCoroutine(HttPItemX.LoadAssetBundle(BundleUrl(name), false, null, null, (bundle) =>
        {
            if (bundle == null)
            {
                Debug.LogError("bundle not found: " + name);
                callback?.Invoke(null);
                return;
            }
            if (keepLoaded)
            {
                keptBundles[name] = bundle;
            }
            GameObject asset = TakeAsset(name, bundle, !keepLoaded, instantiate);
            callback?.Invoke(asset);
        }));
    }

    static string BundleUrl(string name)
    {
        string path = UrlUtil.LOCAL_RES_PATH + name;
        if (!File.Exists(path))
        {
            path = UrlUtil.LOCAL_RES_URL + name;
        }
        return "file://" + path;
    }

    /// <summary>
    /// The main asset is the one named like the bundle without its extension.
    /// </summary>
    static GameObject TakeAsset(string name, AssetBundle bundle, bool unload, bool instantiate)
    {
        GameObject asset = bundle.LoadAsset<GameObject>(Path.GetFileNameWithoutExtension(name));
        if (asset != null && instantiate)
        {
            asset = Instantiate(asset);
            asset.name = Path.GetFileNameWithoutExtension(name);
        }
        if (unload)
        {
            bundle.Unload(false);
        }
        return asset;
    }

    /// <summary>
    /// Compares the server's bundle list with the one kept locally and downloads the bundles whose
    /// entry changed. checkEnd gets whether the list was read; updateEnd whether the bundles are up
    /// to date; progress goes from 0 to 1 over the downloads.
    /// </summary>
    public void Init(Action<bool> checkEnd, Action<bool> updateEnd, Action<float> progress)
    {
        StartCoroutine(UpdateIE(checkEnd, updateEnd, progress));
    }

    IEnumerator UpdateIE(Action<bool> checkEnd, Action<bool> updateEnd, Action<float> progress)
    {
        string localPath = UrlUtil.LOCAL_RES_PATH + VersionFile;
        BundleUpdateJson local = null;
        if (File.Exists(localPath))
        {
            local = JsonConvert.DeserializeObject<BundleUpdateJson>(File.ReadAllText(localPath));
        }
        string text = null;
        yield return HttPItemX.LoadTxtFile(UrlUtil.SERVER_RES_URL + VersionFile, (o) => text = o as string);
        BundleUpdateJson remote = null;
        try
        {
            remote = text == null ? null : JsonConvert.DeserializeObject<BundleUpdateJson>(text);
        }
        catch (JsonException e)
        {
            Debug.LogError("bundle list: " + e.Message);
        }
        checkEnd?.Invoke(remote != null);
        if (remote == null || (local != null && BundleSys.CompareVersion(local.version, remote.version)))
        {
            progress?.Invoke(1);
            updateEnd?.Invoke(remote != null);
            yield break;
        }
        var changed = new List<string>();
        if (remote.androidres != null)
        {
            foreach (var pair in remote.androidres)
            {
                if (local == null || local.androidres == null || !local.androidres.TryGetValue(pair.Key, out string v) || v != pair.Value)
                {
                    changed.Add(pair.Key);
                }
            }
        }
        bool allOk = true;
        Directory.CreateDirectory(UrlUtil.LOCAL_RES_PATH);
        for (int i = 0; i < changed.Count; i++)
        {
            progress?.Invoke(i / (float)changed.Count);
            yield return HttPItemX.DownloadFile(UrlUtil.SERVER_RES_URL + changed[i], UrlUtil.LOCAL_RES_PATH + changed[i], null, (ok) => allOk &= ok, null);
        }
        if (allOk)
        {
            File.WriteAllText(localPath, text);
        }
        progress?.Invoke(1);
        updateEnd?.Invoke(allOk);
    }
}
