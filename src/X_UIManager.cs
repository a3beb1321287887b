/*
 * Opens, looks up and closes UI windows by name, caching each loaded X_UIBase so that reopening
 * reuses it. OpenUI asks X_WindowManager to create a window only when no live instance is cached,
 * and registers it under its name. Otherwise it brings the cached window to the front and replays
 * its move type. In both cases the result reaches the caller through a callback. CloseUI hands
 * closing to the window itself, while ReleaseUI destroys the window and drops it from the cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//**********************************************************
//-----UI管理器
//-----管理脚本的打开关闭，打开方式
//**********************************************************

public class X_UIManager : X_Singleton<X_UIManager>
{
    [HideInInspector]
    public static string UI_Dir = "Prefab";
    [HideInInspector]
    public static string UI_Ad = ".bin";

    /// <summary>
    /// Maps a window name to its live component; an entry can hold a destroyed object, which
    /// Unity's null comparison treats as null.
    /// </summary>
    private Dictionary<string, X_UIBase> mLoadedUI = new Dictionary<string, X_UIBase>();
    private Dictionary<string, UnityEngine.Object> mLoadedUIRes = new Dictionary<string, UnityEngine.Object>();

    public Dictionary<string, X_UIBase> MLoadedUI { get => mLoadedUI; }

    public void OpenUI(string szName,X_UIAnchorType anchor,X_UIHierarchyType hierarchy, X_UIMoveType uIMoveType,Action<X_UIBase> action = null)
    {
        // An empty name reports null to the callback and opens nothing.
        if(szName == "" && action != null)
        {
            action(null);
            return;
        }
        _OpenUI(szName,anchor,hierarchy, uIMoveType,action);
    }

    private void _OpenUI(string szName,X_UIAnchorType anchor,X_UIHierarchyType hierarchy,X_UIMoveType uIMoveType ,Action<X_UIBase> action)
    {
        // A missing entry and an entry whose object was destroyed both cause a fresh load.
        if (!mLoadedUI.ContainsKey(szName) || (mLoadedUI.ContainsKey(szName) && mLoadedUI[szName] == null))
        {
            X_WindowManager.OpenUIMessageWindow(szName, anchor,hierarchy,uIMoveType, (obj) =>
            {
                if (obj == null)
                {
                    action?.Invoke(null);
                    return;
                }
                obj.name = szName;
                X_UIBase uibase = obj.GetComponent<X_UIBase>();
                // A loaded object without an X_UIBase is not cached, and the callback gets null.
                if (uibase)
                {
                    if (mLoadedUI.ContainsKey(szName))
                    { 
                        mLoadedUI[szName] = uibase;
                    }
                    else
                    {
                        mLoadedUI.Add(szName, uibase);
                    }
                    uibase.onShowUI();
                    action?.Invoke(uibase);
                }
                else
                {
                    action?.Invoke(null);
                }
            });
        }
        else
        {
            if (mLoadedUI[szName] != null)
            {
                // Moving the window to last sibling draws it above the other windows under the
                // same parent.
                mLoadedUI[szName].gameObject.transform.SetAsLastSibling();
                X_WindowManager.DoUIMoveType(mLoadedUI[szName].transform, uIMoveType);
                mLoadedUI[szName].onShowUI();
            }
            action?.Invoke(mLoadedUI[szName]);
        }
    }

    public X_UIBase GetUI(string szName)
    {
        if (mLoadedUI.ContainsKey(szName) && mLoadedUI[szName] != null)
        {
            return mLoadedUI[szName];
        }
        return null;
    }

    public GameObject GetUIObj(string szName)
    {
        if (mLoadedUIRes.ContainsKey(szName) && mLoadedUIRes[szName] != null)
        {
            // The as-cast also yields null when the stored asset is not a GameObject.
            return mLoadedUIRes[szName] as GameObject;
        }
        return null;
    }

    public void CloseUI(string szName, bool release = true)
    {
        // Returns early when GameObjectEx.IsValid rejects the name.
        if (!GameObjectEx.IsValid(szName))
        {
            return;
        }
        if (mLoadedUI != null && mLoadedUI.ContainsKey(szName))
        {
            // The cache entry is kept, so a later OpenUI reuses this instance unless its object
            // has been destroyed.
            mLoadedUI[szName].onCloseUI(release);
        }
    }

    public void ReleaseUI(string szName, bool release = true)
    {
        if (release)
        {
            if (mLoadedUI.ContainsKey(szName))
            {
                GameObject.Destroy(mLoadedUI[szName].gameObject);
            }
            // Remove is a no-op when the name is absent.
            mLoadedUI.Remove(szName);
        }
        // Runs even when release is false, unloading any assets that no longer have references.
        Resources.UnloadUnusedAssets();
    }
}
