/*
 * Base for UI panels. Awake activates the object, records its name and pushes an optional inner
 * panel below the status bar. Virtual hooks let subclasses run delayed or pre-close actions.
 * onCloseUI hides the panel and can ask the UI manager to release it by name, and ClearCommand
 * hands clearing to the attached command object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class X_UIBase : MonoBehaviour
{
    public X_ICommand mCommand;

    /// <summary>
    ///  当前为该脚本命名
    /// </summary>
    [HideInInspector]
    public string uiName = "";
    /// <summary>
    /// 打开界面响应并等待
    /// </summary>
    [HideInInspector]
    public float openUILaterTime = 0;
    /// <summary>
    /// 里面退出栏
    /// </summary>
    public RectTransform basePanel;
    [SerializeField]
    private float StatusHeightAdd;
    public float basePToTop = 0;
    protected virtual void Awake()
    {
        // Forces the object active even if the prefab was saved inactive.
        gameObject.SetActive(true);
        uiName = name;
        if (basePanel != null)
        {
            basePToTop = AppConst.StatusHeight + StatusHeightAdd;
            // offsetMax.y is the top edge's offset from its anchor, so a status height of 60 plus
            // 10 extra gives -70 and moves the panel's top 70 units down.
            basePanel.offsetMax = new Vector2(basePanel.offsetMax.x, (-basePToTop));
        }
        
    }

    protected virtual void Start()
    {

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void OnEnable()
    {

    }
    /// <summary>
    /// 初始化大多数只for界面初始化，手动调用
    /// </summary>
    public virtual void Init()
    {

    }

    /// <summary>
    /// 界面响应后等待，可在子类重写此方法
    /// </summary>
    public virtual async void OpenUILater(float t = 0f, Action action = null)
    {
        openUILaterTime = t;
        // When the object is inactive the action is skipped entirely; activity is not checked
        // again after the wait.
        if (gameObject.activeInHierarchy)
        {
            // Being async void, the caller cannot await this; the action runs only after the
            // real-time delay.
            await UTool.WaitForSeconds(openUILaterTime);
            action?.Invoke();
        }
    }

    /// <summary>
    /// 界面响应后等待，可在子类重写此方法
    /// </summary>
    public virtual void MoveUILater(Action action = null)
    {
        // The base version runs the action at once; only overrides add a wait.
        if (action != null)
            action();

    }
    /// <summary>
    /// 界面响应前等待，可在子类重写此方法
    /// </summary>
    public virtual void BeforeCloseUI(Action action = null)
    {
        if (action != null)
            action();
    }



    /// <summary>
    /// 关于web脚本相关的内容
    /// </summary>
    public virtual void onShow()
    {

    }
    /// <summary>
    /// 脚本启动时页面显示时候的操作
    /// </summary>
    public virtual void onShowUI()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 脚本在节点关闭时要处理的操作
    /// </summary>
    public virtual void onCloseUI(bool release=true)
    {
        gameObject.SetActive(false);
        if (release)
        {
            // Runs after deactivation, using the GameObject's name rather than uiName.
            X_Singleton<X_UIManager>.Instance.ReleaseUI(name, true);
        }

    }

    /// <summary>
    /// 清空这个脚本的所有状态
    /// </summary>
    public virtual void ClearCommand()
    {
        //根据命令对象决定如何清值
        if (mCommand != null)
        {
            mCommand.Clear();
        }
    }
    public bool IsFullFaceScreen
    {
        get
        {
            // 1080×2340 gives 0.46 and returns true; 1080×1920 gives 0.5625 and returns false.
            if (Screen.width >= 1080 && (float)Screen.width / Screen.height < 0.5f)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsFullFaceScreen_HasHome()
    {
        bool isFullFace = false;
        return isFullFace;
    }
}
