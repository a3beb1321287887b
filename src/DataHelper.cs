/*
 * Builds file paths for a JSON config under the streaming assets folder and loads prefabs from
 * Resources under a chosen subfolder. LoadCFGData must run first, because it sets the shared
 * static fileName, specialDir and filefolder that the save, path and prefab helpers read.
 * SaveMarkDatas does nothing unless DATA_CHANGED is set and a file name is known, and it clears
 * the flag afterwards.
 */
using LitJson;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DataHelper
{
    public static bool DATA_CHANGED = false;

    static string fileName = "";
    static string filefolder = "";
    public static string TempTexturePath = null;

    public static string TempBumpTexPath = null;
    static string specialDir;

    public static void Init()
    {
        filefolder = Application.streamingAssetsPath;
    }

    public static void SaveMarkDatas()
    {
        if (!DATA_CHANGED)
        {
            return;
        }

        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }
        // Opening with append set to false replaces any existing file content rather than adding
        // to it.
        using (StreamWriter sw = new StreamWriter(GetJsonFileFullPath(fileName), false, System.Text.Encoding.UTF8))
        {
        }
        DATA_CHANGED = false;
    }

    /// <summary>
    /// Stores the subfolder and file name before calling Init, so later path building sees the new
    /// values even when the method returns early on an empty name or a missing file.
    /// </summary>
    public static void LoadCFGData(string cfgFile, string _specialDir)
    {
        specialDir = _specialDir;
        fileName = cfgFile;
        Init();
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }
        string path = GetJsonFileFullPath(fileName);
        if (!new FileInfo(path).Exists)
        {
            return;
        }
        using (StreamReader sr = new StreamReader(path))
        {
        }
    }

    public static void HandlerData(string text)
    {
        JsonMapper.ToObject(text.Trim());
    }

    public static GameObject GetGameObjectFromResourcesBy(IDictionary jdata)
    {
        // The "value" key must exist in jdata, and an empty value yields null without touching
        // Resources.
        string value = jdata["value"].ToString();
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }

        // Unused assets are released before each load.
        Resources.UnloadUnusedAssets();

        GameObject loadedCellPrefab = Resources.Load<GameObject>(GetResourceFullPath(value));
        return loadedCellPrefab;
    }


    static string GetResourceFullPath(string theName)
    {
        // For example, specialDir "Dir" and theName "Chair" give "Dir/Chair".
        return specialDir + "/" + theName;
    }

    static string GetJsonFileFullPath(string pre)
    {
        // The path is built from the static fileName field and not from pre; for example, fileName
        // "a" gives "<streamingAssetsPath>/a.json".
        return Path.Combine(filefolder, fileName + ".json");
    }

    public static void ClearTempInfo()
    {
        TempTexturePath = null;
    }


}
