/*
 * Runs app startup. Awake fixes the status bar and portrait orientation, then waits for
 * base_data.bin before loading and setting permissions. On the first SQL load it downloads data
 * behind a progress bar and opens the homepage when done. Otherwise it opens the homepage almost
 * at once and refreshes data in a coroutine. The flag loaded lets ToScene open the homepage once,
 * and isuisplashLoaded decides whether the homepage callback closes the splash.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 项目用
/// 初始化
/// </summary>
public class X_Loading : X_SingletonMonoBehaviour<X_Loading>
{
    /// <summary>
    /// Cleared by ToScene, so repeated progress callbacks above 0.999 open the homepage only once.
    /// </summary>
    private bool loaded = true;
    /// <summary>
    /// Set only on the first-load branch, so the homepage callback closes the splash and loads
    /// updatepanel.bin only then.
    /// </summary>
    private bool isuisplashLoaded;
    public override void Awake()
    {
        base.Awake();
        AwakeLoad();
    }

    private void AwakeLoad()
    {
        #region 状态栏

        SetStatus();
        X_WindowManager.SetScreenOrientation(ScreenOrientation.Portrait);
        #endregion

        //bundle-manifest
        if (BundleUpdate.Instance)
        {
            // Loading and Permission run only after this bundle arrives; if BundleUpdate.Instance
            // is falsy, neither runs from Awake.
            BundleUpdate.LoadAsync("base_data.bin", true, false, (obj) =>
            {
                Load();
            });
        }
    }

    private void Load()
    {
        Loading();
        Permission();
    }

    private void Permission()
    {
        PermissionMgr.Instance.SetPermission(null);
    }
    private void Loading()
    {
        PlayerMemoryInfo pm = UserDataMgr.PlayerMemory;

        //sql
        if (pm.IsFirstLoadSql)
        {
            //UIsplash下载
            BundleUpdate.LoadAsync("uisplash.bin");


            //数据下载
            pm.lastUpdateVersionTime = 0;
            UserDataMgr.PlayerMemory = pm;
            // Rect places the bar below centre: with a 1080x1920 screen the position is (0,
            // -691.2) and the size is (760, 360).
            MesSet ms = new MesSet("", false, new Rect(Vector2.down * Screen.height * 0.36f, new Vector2(Screen.width - 320, 360)), Color.clear);
            MessageB prog = MesMgr.Instance.CreateSb(ms);
            ResourceManager.Instance.UpdateData((float f) =>
            {
                prog.SetScrollFloat(f);
                //进入下一场景
                if (f > 0.999f || f < 0f)
                {
                    ToScene();
                }
            });
            isuisplashLoaded = true;
        }
        else { 
            //UpdatePanel下载
            BundleUpdate.LoadAsync("updatepanel.bin");
            StartCoroutine(CheckSqlIE());
        }

        pm.IsFirstOpenApp = false;
        // Assigned back so the cleared first-open flag is stored on both branches.
        UserDataMgr.PlayerMemory = pm;

        LoadStatusHeight();

        UndoMgr.Instance.initInst();
    }
    IEnumerator CheckSqlIE()
    {
        // Opens the homepage after a short delay, then waits longer only when X_SqlMgr reports
        // that not everything is updated.
        yield return new WaitForSeconds(0.03f);
        ToScene();
        //sql配置判断
        if (!X_SqlMgr.Instance.IsSqlUpdatedAll())
        {
            yield return new WaitForSeconds(0.67f);
        }
        ResourceManager.Instance.UpdateData((float f) =>{
            if (f > 0.999f || f < 0f)
            {
                // Clears the updating flag when the background update finishes or reports negative
                // progress.
                X_SqlMgr.Instance.isUptatingAll = false;
            }
        });
        StopCoroutine(CheckSqlIE());
    }
    private void ToScene()
    {
        // If the object is inactive, the call does nothing and loaded stays true, so a later call
        // can still open the homepage.
        if (loaded && gameObject.activeInHierarchy)
        {
            loaded = false;
            new X_UIDo().Message("pt_homepage")
                .UISet(true, true, false, false, false)
                .UISetB(() =>
                {
                    if (isuisplashLoaded)
                    {
                        UISplash.Instance.CloseSplash(0.01f);
                        BundleUpdate.LoadAsync("updatepanel.bin");
                    }
                })
                .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
                .UIEnter(true)
                .Del();
        }
    }
    #region 状态栏
    private void SetStatus()
    {
        AndroidConnect.SetStatus(true, false);
    }

    private void LoadStatusHeight()
    {
        float f = 0;
        f = AndroidConnect.GetStatusHeight();
        // A negative platform height falls back to 40: -1 gives 40, while 72 stays 72.
        AppConst.StatusHeight = f < 0 ? 40 : f;
    }
    #endregion
    public void LoadingPre()
    {
        TouchMgr.Instance.initInst();//其实没必要
        // Loads ResourceViewer additively with no wait and starts loading ar.bin.
        CameraMgr.Instance.LoadSence("ResourceViewer", UnityEngine.SceneManagement.LoadSceneMode.Additive,wait:0f);
        BundleUpdate.LoadAsync("ar.bin");
    }

    public void UpdateDataCheck()
    {
        // Each flag becomes true on the first call of its callback and stays set.
        bool isInit_S = false, isInit = false;//依次表示 BundleUpdate_S BundleUpdate实例 已经初始化完成
        BundleUpdate.Instance.Init((b) =>
        {
            if (!isInit_S)
            {
                isInit_S = true;
            }
        },(b) => {

            if (!isInit)
            {
                isInit = true;
            }
            
        }, (f) =>
        {
            // Progress goes to the splash only while one exists.
            if (UISplash.Instance)
            {
                UISplash.Instance.Updating(f);
            }
        });
    }
}
