/*
 * Bridges Unity code to Android through two lazily created, statically cached Java objects: a
 * helper object that does the native work, and the current activity. The query methods call the
 * helper and swallow any exception, returning 0 so callers get a default instead of a crash. The
 * window-changing methods wrap their work in a delegate and post it to the activity's UI thread
 * through runOnUiThread. That delegate runs later, so an exception thrown inside it is not caught
 * by the try block around the post.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AndroidConnect
{
    /// <summary>
    /// Holds the helper object; it stays null until myCall is first read, and is then reused for
    /// the rest of the process.
    /// </summary>
    private static AndroidJavaObject _myCall = null;

    /// <summary>
    /// 与android Javaload交流的核心
    /// </summary>
    private static AndroidJavaObject myCall
    {
        get
        {
            if (_myCall == null)
            {
                // Creating the helper only on first use means it is never built if no Android
                // method is called.
                _myCall = new AndroidJavaObject("com.jhkj.callandroid.MyCall");
            }
            return _myCall;
        }
    }

    private static AndroidJavaObject _currentAct = null;

    private static AndroidJavaObject currentAct
    {
        get
        {
            if (_currentAct == null)
            {
                // Reads UnityPlayer's static currentActivity once and caches it, so later calls
                // keep using that activity object.
                _currentAct = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                    .GetStatic<AndroidJavaObject>("currentActivity");
            }

            return _currentAct;
        }
    }

    void Start()
    {
    }

    void Connected(string str)
    {
        Debug.Log(str);
    }
    #region 实用-调用安卓api
    private static int WINDOW_FLAG_LAYOUT_IN_DISPLAY_CUTOUT_MODE_SHORT_EDGES = 1;
    //全屏状态
    private static int WINDOW_FLAG_FULLSCREEN = 0x00000400;
    //强制非全屏
    private static int WINDOW_FLAG_FORCE_NOT_FULLSCREEN = 0x00000800;
    //请求窗口内容来布局使用窗口坐标空间全屏（全屏被退会显示）
    private static int WINDOW_FLAG_LAYOUT_IN_SCREEN = 0x00000100;
    //请求此窗口绘制背景作为状态栏背景。
    private static int WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS = 0x08000000;
    private static int WINDOW_FLAG_TRANSLUCENT_STATUS = 0x4000000;
    //window常亮
    private static int WINDOW_FLAG_KEEP_SCREEN_ON = 128;
    //window没有标题
    private static int WINDOW_FEATURE_NO_TITLE = 1;

    //系统栏是正常显示
    private const int VIEW_SYSTEM_UI_FLAG_VISIBLE = 0;
    //系统栏变暗，类似在视频模式
    private const int VIEW_SYSTEM_UI_FLAG_LOW_PROFILE = 1;
    //隐藏导航条，不可使用
    private const int VIEW_SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
    //系统栏隐藏-全屏模式（状态栏和导航条消失），添加这个参数打印为5376。
    private const int VIEW_SYSTEM_UI_FLAG_FULLSCREEN = 4;
    /**
     * 
     * 让你的应用内容占用系统栏的空间。它真正使用布局时用于模拟这种行为。
     * 与SYSTEM_UI_FLAG_FULLSCREEN结合使用以隐藏状态栏时，使用此标志时，将会出现闪烁问题。(大概是闪两下)
     */
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE = 0x00000100; //256
    //系统栏隐藏-隐藏导航文件
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 0x00000200; //512
    //系统栏隐藏-全屏模式
    private const int VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 0x00000400; //1024
    //系统栏隐藏-此标志会使状态栏/导航条可见，但不接受用户输入
    private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE = 0x00000800; //2048
    //系统栏隐藏-此标志会使状态栏/导航条可见，但该状态仅被短暂
    private const int VIEW_SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 0x00001000; //4096
    //设置系统状态栏处于可见状态(非全屏)，状态栏中文档等文字显示为深色(黑色)，要求系统版本为Android 6.0或以上。
    private const int VIEW_SYSTEM_UI_FLAG_LIGHT_STATUS_BAR = 0x00002000; //8192

    /// <summary>
    /// 获取android api
    /// </summary>
    /// <returns></returns>
    public static int GetSdkIni()
    {
        // Stays 0 when the helper call throws, so callers should read 0 as "unknown" rather than
        // as an API level.
        int sdkV = 0;
        try
        {
            sdkV = myCall.Call<int>("getAndroidSdk");
        }
        catch
        {
        }
        return sdkV;
    }

    /// <summary>
    /// 获取状态栏的高度
    /// </summary>
    /// <returns></returns>
    public static int GetStatusHeight()
    {
        // Falls back to 0 when the Java call fails, in the same way as GetSdkIni.
        int st = 0;
        try
        {
            st = myCall.Call<int>("getStatusBarHeight");
        }
        catch
        {
        }
        return st;
    }

    /// <summary>
    /// 返回到桌面
    /// </summary>
    public static void ReturnDesktop()
    {
        try
        {
            myCall.Call("BackTable");
        }
        catch
        {
        }
    }


    /// <summary>
    /// 更新app
    /// android 文件必须是grant.uri格式，大概格式是：file:///storage/emulated/0/luyou.apk
    /// </summary>
    /// <param name="path">app文件存储路径</param>
    /// <param name="action">返回更新的结果</param>
    public static void UpdateApp(string path, Action<bool> action = null)
    {
        try
        {
            string state = myCall.Call<string>("InstallNewApp", path);
            // The helper's string decides the callback: "false" gives action(true), and any other
            // string, null included, gives action(false). If the call throws, the action is never
            // invoked.
            if (state == "false")
            {
                if (action != null)
                    action(true);
            }
            else
            {
                if (action != null)
                    action(false);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 获取app 签名
    /// </summary>
    /// <returns></returns>
    public static int GetAppHash()
    {
        try
        {
            string packageName = currentAct.Call<string>("getPackageName");
            AndroidJavaObject pm = currentAct.Call<AndroidJavaObject>("getPackageManager");
            // The signature-flag constant is read from the PackageManager at runtime instead of
            // being written into the code.
            int GET_SIGNATURES = pm.GetStatic<int>("GET_SIGNATURES");
            AndroidJavaObject[] signatures = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES)
                .Get<AndroidJavaObject[]>("signatures");
            // Only the first signature is used. For example, with one signing certificate its Java
            // hashCode is returned, and with no signatures or any failed call the result is 0.
            if (signatures != null && signatures.Length > 0)
            {
                int hashCode = signatures[0].Call<int>("hashCode");
                return hashCode;
            }
        }
        catch
        {
        }

        return 0;
    }

    /// <summary>
    /// 设置状态栏的显示或隐藏 以及字体颜色是否是白色(只有安卓Android 6.0或以上才可以设置状态栏字体颜色)
    /// </summary>
    /// <param name="fontSH">字体是否显示</param>
    /// <param name="fontWB">字体白色还是默认颜色</param>
    public static void SetStatus(bool fontSH = true, bool fontWB = false)
    {
        try
        {
            // The try/catch here only covers posting the delegate, because the body runs
            // afterwards on the Android UI thread.
            runOnUiThread(delegate
            {
                // FullScreen_O runs on every SDK level; below 19 it is the only change this method
                // makes.
                myCall.Call("FullScreen_O");
                //透明
                int SDK_INT = myCall.Call<int>("getAndroidSdk");
                //设置window透明
                if (SDK_INT >= 19)
                {
                    AndroidJavaObject window = currentAct.Call<AndroidJavaObject>("getWindow");
                    // The mask holds FULLSCREEN and FORCE_NOT_FULLSCREEN only: FULLSCREEN is set, the
                    // FORCE_NOT_FULLSCREEN that showing the bar adds is cleared, other flags stay.
                    if (!fontSH) //不显示状态栏
                    {
                        //新版本的android系统在获取焦点的时候调用
                        window.Call("setFlags", WINDOW_FLAG_FULLSCREEN, WINDOW_FLAG_FULLSCREEN | WINDOW_FLAG_FORCE_NOT_FULLSCREEN);
                    }
                    else //显示状态栏
                    {
                        // SDK 21 and above use a transparent bar drawn by the window, while 19 and
                        // 20 use the translucent-status flag instead.
                        if (SDK_INT >= 21)
                        {
                            AndroidJavaObject decorView = window.Call<AndroidJavaObject>("getDecorView");
                            // 256 | 1024 gives 1280. When fontWB is false on SDK 23 or above,
                            // OR-ing 8192 gives 9472, which also asks for dark status bar text.
                            int vis = VIEW_SYSTEM_UI_FLAG_LAYOUT_STABLE | VIEW_SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN;
                            if (!fontWB && SDK_INT >= 23)
                            {
                                vis |= VIEW_SYSTEM_UI_FLAG_LIGHT_STATUS_BAR;
                            }
                            decorView.Call("setSystemUiVisibility", vis);
                            //要设置状态栏颜色，必须要设置此参数
                            window.Call("addFlags",
                                WINDOW_FLAG_DRAWS_SYSTEM_BAR_BACKGROUNDS | WINDOW_FLAG_FORCE_NOT_FULLSCREEN);
                            //添加此行代码，可使用window的透明样式，（根据窗口拉伸打开编辑框的时候导致整体只上拉状态栏-字体颜色失效，此时返回还是有些问题）
                            window.Call("clearFlags", WINDOW_FLAG_TRANSLUCENT_STATUS);
                            // Colour 0 is ARGB with zero alpha, which leaves the bar fully
                            // transparent over the content laid out beneath it.
                            window.Call("setStatusBarColor", 0);
                        }
                        else
                        {
                            // On SDK 19 and 20 this translucent flag is the only way the bar is
                            // made see-through here. The fontWB argument has no effect on these
                            // levels.
                            window.Call("addFlags", WINDOW_FLAG_TRANSLUCENT_STATUS);
                        }
                    }
                }
            });
        }
        catch (Exception e)
        {
            // Only exceptions from reading currentAct or posting the runnable reach this log call.
            GUIConsole.Instance.HandleLog("SetStatus:  cuo: " + e.Message, "", LogType.Error);
        }
    }

    /// <summary>
    /// 让窗口所有结尾的光均亮着，不然可能后台继续运行会出现卡顿不流畅
    /// </summary>
    public void SetWindowAllLight()
    {
        try
        {
            runOnUiThread(delegate
            {
                AndroidJavaObject window = currentAct.Call<AndroidJavaObject>("getWindow");
                // With the same value and mask, setFlags sets only the keep-screen-on bit and
                // leaves other window flags unchanged. Unlike the other members, this is an
                // instance method.
                window.Call("setFlags", WINDOW_FLAG_KEEP_SCREEN_ON, WINDOW_FLAG_KEEP_SCREEN_ON);
            });
        }
        catch
        {
        }
    }

    #region runOnUiThread
    /// <summary>
    /// 让程序运行在安卓原生的界面线程上
    /// </summary>
    /// <param name="target"></param>
    static void runOnUiThread(Action target)
    {
        // The Action is wrapped in an AndroidJavaRunnable so the activity can queue it on its UI
        // thread. This method returns before the action runs.
        currentAct.Call("runOnUiThread", new AndroidJavaRunnable(target));
    }
    #endregion
    #endregion
}
