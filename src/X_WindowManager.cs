/*
 * A singleton that opens windows into tiered parent transforms, shows, hides or releases the
 * windows of a tier, and slides a side panel. Awake copies the serialized tier list into a static
 * list and Start caches the canvas size, so the static helpers rely on an instance having run
 * those two methods. Opening a window loads its prefab, parents it to the tier root chosen by
 * X_UIHierarchyType, then applies the anchor mode and the start position. The class also destroys
 * hidden panel-tier windows on low memory and sets the CanvasScaler match mode after an
 * orientation change.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class X_WindowManager : X_SingletonMonoBehaviour<X_WindowManager>
{
    /// <summary>
    /// Selects the loader in OpenUIMessageWindow: true loads through BundleUpdate, false loads from
    /// Resources.
    /// </summary>
    static bool loadBundle = true;

    [Space(10)]
    [SerializeField]
    Transform panel; //需要侧边移动的父层;

    [SerializeField]
    List<Transform> rootParentList; //层级父对象;

    static List<Transform> _rootParentList;
    static Vector2 screenSize;

    //添加层级类型;
    public override void Awake()
    {
        base.Awake();
        // Only a non-empty serialized list replaces the static one, so a later instance with an
        // empty list leaves the earlier roots in place.
        if (rootParentList != null && rootParentList.Count != 0) _rootParentList = rootParentList;
    }


    void Start()
    {
        // Until this runs, screenSize is zero, so windows opened earlier get no offset and
        // MoveWindow does not move the panel.
        if (GetComponent<RectTransform>())
            screenSize = new Vector2(GetComponent<RectTransform>().rect.width,
                GetComponent<RectTransform>().rect.height);
    }

    #region 系统级

    //清理func
    void OnEnable()
    {
        Application.lowMemory += OnLowMemory;
    }

    void OnDisable()
    {
        Application.lowMemory -= OnLowMemory;
    }

    //低内存自动回调
    void OnLowMemory()
    {
        ClearAllHideChildTransBy(X_UIHierarchyType.panel);
    }

    #endregion

    #region 层级->层级的所有窗口

    //获得层级根对象;
    static Transform GetUIRoot(X_UIHierarchyType hierarchy)
    {
        // The enum's integer value indexes the list, so the inspector order of rootParentList must
        // follow the enum order. A value past the end gives null, and SetParent(null) then places
        // the window at the scene root.
        int num = (int)hierarchy;
        if (num < _rootParentList.Count)
        {
            return _rootParentList[num];
        }

        return null;
    }

    //打开ui;
    public static void OpenUIMessageWindow(string windowName, X_UIAnchorType anchorType, X_UIHierarchyType hierarchy,
        X_UIMoveType uIMoveType, Action<GameObject> action = null)
    {
        if (loadBundle == true)
        {
            // Both branches apply the same steps. The action also runs with null when the prefab
            // is missing, so callbacks must check the object they receive.
            BundleUpdate.LoadAsync(windowName + X_UIManager.UI_Ad, false, true, delegate(GameObject obj)
            {
                if (obj != null)
                {
                    RectTransform rectTransform = obj.GetComponent<RectTransform>();

                    rectTransform.SetParent(GetUIRoot(hierarchy));

                    // Anchoring comes before positioning because the center mode zeroes
                    // localPosition, and the move type then overrides that position with its start
                    // offset.
                    DoUIAnchorType(rectTransform, anchorType);
                    DoUIMoveType(rectTransform, uIMoveType);

                    // SetParent keeps the world transform, so the scale is reset to one under the
                    // new parent.
                    rectTransform.localScale = Vector3.one;

                    action?.Invoke(obj);
                }
                else
                {
                    Debug.LogError("没有找到这个窗口的预制对象：" + windowName);
                    action?.Invoke(obj);
                }
            });
        }
        else
        {
            string path = X_UIManager.UI_Dir + "/" + windowName;
            GameObject original = Resources.Load<GameObject>(path);
            if (original != null)
            {
                original = GameObject.Instantiate(original);
                RectTransform component = original.GetComponent<RectTransform>();

                component.SetParent(GetUIRoot(hierarchy));

                DoUIAnchorType(component, anchorType);
                DoUIMoveType(component, uIMoveType);

                component.localScale = Vector3.one;
                action?.Invoke(original);
            }
            else
            {
                Debug.LogError("没有找到这个窗口的预制对象，请将预制件放在Resources/UI/目录下");
                action?.Invoke(original);
            }
        }
    }

    //对父层--的所有窗口ui状态的显示与隐藏;---是一个有局限性的方法;
    public static void SetAllChildTransBy(X_UIHierarchyType hierarchy, bool visible = false, bool del = false,
        List<string> extraN = null)
    {
        Transform uIRoot = GetUIRoot(hierarchy);
        if (uIRoot == null)
        {
            return;
        }

        for (int i = 0; i < uIRoot.childCount; i++)
        {
            X_UIBase uIForm = uIRoot.GetChild(i).GetComponent<X_UIBase>();
            var extraNb = false;
            // Names in extraN are compared after the "(Clone)" suffix that Instantiate adds is
            // removed.
            var childName = uIForm.name.Replace("(Clone)", "");
            if (extraN != null && extraN.Contains(childName))
                extraNb = true;

            // With del set, every window not named in extraN is released through X_UIManager, and
            // the named windows are left untouched.
            if (del)
            {
                if (SetAllChildBF(del, extraNb))
                    X_UIManager.Instance.ReleaseUI(childName, true);
            }
            else
            {
                // SetAllChildBF acts as an exclusive or. With visible true, unlisted windows are
                // shown and listed ones closed; with visible false the roles flip. For example,
                // extraN ["ui_home"] then shows only ui_home and closes the rest.
                if (SetAllChildBF(visible, extraNb))
                    uIForm.onShowUI();
                else
                    uIForm.onCloseUI(del);
            }
        }
    }

    //将层级下被隐藏的窗口从内存里移除;
    public static void ClearAllHideChildTransBy(X_UIHierarchyType hierarchy)
    {
        Transform uIRoot = GetUIRoot(hierarchy);
        if (uIRoot == null)
        {
            return;
        }

        for (int i = 0; i < uIRoot.childCount; i++)
        {
            // Only inactive children that carry X_UIBase are destroyed. Destroy takes effect at
            // the end of the frame, so child indices stay stable during the loop.
            if (uIRoot.GetChild(i).GetComponent<X_UIBase>() != null &&
                !uIRoot.GetChild(i).gameObject.activeInHierarchy)
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)uIRoot.GetChild(i).gameObject);
            }
        }

        // Starts an asynchronous unload of assets that are no longer referenced; the operation is
        // not awaited here.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true when exactly one of the two arguments is true.
    /// </summary>
    static bool SetAllChildBF(bool b, bool b1)
    {
        if ((b == true && b1 == false) || (b == false && b1 == true))
        {
            return true;
        }

        return false;
    }

    #endregion

    #region 窗口锚方位

    public static void DoUIAnchorType(RectTransform rectTrans, X_UIAnchorType anchorType)
    {
        // For unmatched values, and for anchorMin in the left case, the settings keep whatever the
        // prefab set.
        switch (anchorType)
        {
            case X_UIAnchorType.stretchAll:
                // Zero offsets make the rect match its anchor area.
                rectTrans.offsetMax = Vector2.zero;
                rectTrans.offsetMin = Vector2.zero;
                break;
            case X_UIAnchorType.center:
                rectTrans.localPosition = Vector3.zero;
                rectTrans.sizeDelta = new Vector2(0, 0);
                break;
            case X_UIAnchorType.leftBottom:
                rectTrans.anchorMax = Vector2.zero;
                rectTrans.anchorMin = Vector2.zero;
                rectTrans.sizeDelta = new Vector2(0, 0);

                break;
            case X_UIAnchorType.left:
                rectTrans.anchorMax = new Vector2(0, 1);
                break;
            default:
                break;
        }
    }

    #endregion

    #region //窗口显示位置的方式;--默认居中;

    public static void DoUIMoveType(Transform trans, X_UIMoveType uIMoveType)
    {
        switch (uIMoveType)
        {
            case X_UIMoveType.Right:
                // For example, with a 2048x1536 canvas, Right puts the window at (2048, 0), one
                // width to the right. Assigning a Vector2 also sets z to 0.
                trans.localPosition = new Vector2(screenSize.x, 0);
                break;
            case X_UIMoveType.Left:
                trans.localPosition = new Vector2(-screenSize.x, 0);
                break;
            case X_UIMoveType.Bottom:
                trans.localPosition = new Vector2(0, -screenSize.y);
                break;
            case X_UIMoveType.Top:
                trans.localPosition = new Vector2(0, screenSize.y);
                break;
            case X_UIMoveType.Default:
            default:
                break;
        }
    }

    #endregion

    //通用仪式层侧边切换的解决方案--用tween效果告诉ui用户，他们之间的隐藏关系，以作为ui用户的操作步骤提示;

    //目的是作为窗口层左右移动，移进另外一个界面之后在强制更改之前的界面回到中心位置;
    public async void MoveWindow(Action actionA = null, Action actionB = null, bool leftRight = true,
        float time = 0.3f, bool correct = false)
    {
        // The target is one canvas width from the current x, positive when leftRight is true. For
        // example, x 0, width 2048 and leftRight false give -2048.
        var moveIndex = panel.localPosition.x + ((leftRight == true) ? screenSize.x : -screenSize.x);
        // The third argument snaps positions to whole numbers. On completion, actionA runs first,
        // then the optional reset to zero, then actionB.
        panel.DOLocalMoveX(moveIndex, time, true).SetEase(Ease.OutCubic).OnComplete(delegate
        {
            actionA?.Invoke();

            if (correct)
            {
                panel.localPosition =
                    Vector2.zero; // - 这里有个问题，底层的 gameObject怎么在inst隐藏--这里同步改变是否合理?
            }

            actionB?.Invoke(); //--这是一个pc遮罩的问题，需要用正常方式关闭掉ok;
        });

        // Callers cannot await an async void method, so this delay holds only this method's own
        // continuation. Completion is reported through the callbacks.
        await Task.Delay(TimeSpan.FromSeconds(time + 0.01f));
    }


    //场景特殊功能--根部菜单;主场景隐藏显示;
    //是否需要每一个界面都有点?
    public void SetRootDisable(bool d = true, bool doing = true)
    {
        try
        {
            // When the menu window is missing, it is opened only for d true; with d false nothing
            // happens. Exceptions from the lookup or the open call are discarded.
            UI_RootBottom root =
                X_UIManager.Instance.GetUI("ui_rootbottom") as UI_RootBottom; // - 如果底层已经unload了 - 报错;--优化成try catch
            if (root != null)
            {
                root.DoMove(d, doing);
            }
            else
            {
                if (d == true)
                    X_UIManager.Instance.OpenUI(
                        "ui_rootbottom", X_UIAnchorType.stretchAll,
                        X_UIHierarchyType.navigation, X_UIMoveType.Default); //获取菜单，并打开菜单
            }
        }
        catch
        {
        }
    }

    public void SetRootMenu(int i, bool noEnter = true)
    {
        // Does nothing when the menu window is not found.
        UI_RootBottom root = X_UIManager.Instance.GetUI("ui_rootbottom") as UI_RootBottom;
        if (root != null)
        {
            root.DoMenu(i, noEnter);
        }
    }


    public void SetDebug(string s)
    {
    }


    public void SetUIDisplay(bool b, bool isShowLater = false)
    {
        if (b == true)
        {
            // Requires a CanvasGroup on this object.
            GetComponent<CanvasGroup>().alpha = 1;
        }
        else
        {
            GetComponent<CanvasGroup>().alpha = 0;
        }

        if (isShowLater == true)
        {
            // Calls UIDisplay by name after one second, and UIDisplay sets alpha to 1 whatever b
            // was. So SetUIDisplay(false, true) hides the UI for one second.
            Invoke("UIDisplay", 1);
        }
    }

    //屏蔽出现ui的瞬间，出现了又消失的情况
    void UIDisplay()
    {
        GetComponent<CanvasGroup>().alpha = 1;
    }

    public void DiyReturn(Action action = null)
    {
        StartCoroutine(DiyReturnIE(action));
    }

    System.Collections.IEnumerator DiyReturnIE(Action action = null)
    {
        Debug.Log("scenen count ..." + SceneManager.sceneCount);

        // This loop only logs the loaded scenes and does not affect which scene is unloaded.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene d = SceneManager.GetSceneAt(i);
            Debug.Log("scene .name..." + d.name);
            Debug.Log("scene  " + d.path);
        }

        // Unloads the scene at the last index of the loaded list and waits for that to finish
        // before running action.
        AsyncOperation a = SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(SceneManager.sceneCount - 1).name);
        yield return a; //注销当前场景;
        action?.Invoke();
        StopCoroutine(DiyReturnIE(action));
    }

    //设置屏幕横屏、竖屏

    //首先设置屏幕方向模式，然后由屏幕方向改变触发回调改变GUI模式。

    /// <summary>
    /// 设置屏幕方向
    /// </summary>
    /// <param name="orientation"></param>
    /// <param name="waitScreen"></param>
    public static async void SetScreenOrientation(ScreenOrientation orientation, float waitScreen = 0.1f)
    {
        // When the orientation is already the requested one, the method does nothing, including
        // the scaler update.
        if (Screen.orientation != orientation)
        {
            Screen.orientation = orientation;
            await new WaitForSeconds(waitScreen);
            // Portrait modes use Expand and landscape modes use MatchWidthOrHeight. AutoRotation
            // uses Expand if either portrait rotation is allowed. Other values leave the scaler
            // unchanged.
            switch (orientation)
            {
                case ScreenOrientation.AutoRotation:
                    if (Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown)
                        SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.Expand);
                    else
                        SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight);
                    break;
                case ScreenOrientation.LandscapeLeft:
                    SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight);
                    break;
                case ScreenOrientation.LandscapeRight:
                    SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.MatchWidthOrHeight);
                    break;
                case ScreenOrientation.Portrait:
                    SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.Expand);
                    break;
                case ScreenOrientation.PortraitUpsideDown:
                    SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode.Expand);
                    break;
            }
        }
    }

    private static void SetCanvasScaler_screenMatchMode(CanvasScaler.ScreenMatchMode screenMatchMode)
    {
        // Skipped when no instance exists; the scaler must sit on the manager's own object.
        if (X_SingletonMonoBehaviour<X_WindowManager>.Instance)
            X_SingletonMonoBehaviour<X_WindowManager>.Instance.GetComponent<CanvasScaler>().screenMatchMode =
                screenMatchMode;
    }
}
