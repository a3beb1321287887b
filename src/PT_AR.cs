/*
 * Runs the AR screen's controls. OnEnable wires each button and toggle to a handler, subscribes to
 * the capture events and calls OnLoading, which marks the AR session open, shows the first-use tip
 * once and hides the multi-model controls in single-model mode. OnDisable undoes all of this and
 * calls OnClosing. Most handlers forward to the ARMgr singleton or to its static fields. The
 * fixed-position panel and the cancel-fixed and reposition toggles are changed together whenever
 * real AR opens or the fixed state changes. A screenshot hides the UI until a capture event
 * restores it and shows the result panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PT_AR : X_UIBase
{
    public const string UIName = "pt_ar";

    [Space(10)]
    public Vector4 moveRectV4 = Vector4.zero;//移动区域
    
    public Button backB;
    public Toggle RotateT;
    public GameObject SupportArP;
    public Toggle SelectT;
    public Toggle realshamT;
    public Toggle cancleGdT;
    public Button tishiB;
    public Button toZeroB;

    public Button cameraTexB;//保存图片
    public Button goodsB;
    public Button delB;
    public Button shareB;
    public Button resetB;
    public Toggle rePosT;
    public Scroll_ARGoods scroll_ARGoods;

    [Space(10)]
    public GameObject jt_Panel;//截图成功面板
    public Text jt_Panel_title;//截图成功标题
    public Text jt_Panel_url;//截图成功图片地址
    [Space(10)]
    public GameObject gd_Panel;//固定提示面板
    public Button gd_CloseB;
    [Space(10)]
    public GameObject ts_Panel;//首次打开AR提示
    public Button ts_CloseB;
    [Space(10)]
    public GameObject cz_Panel;//重置提示面板
    public Button cz_cancleB;//取消重置按钮
    public Button cz_sureB;//确认重置按钮

    /// <summary>
    /// Set when a capture starts and cleared only by OnSuccess or OnError, so extra presses on
    /// cameraTexB are ignored until one of those events arrives.
    /// </summary>
    bool isCameraShot;
    bool isShare;
    /// <summary>
    /// Local copy of ARMgr.isSingleAr, refreshed each time CheckAr runs.
    /// </summary>
    bool isSingleAr;

    /// <summary>
    /// The real-AR state last applied by Realshambtn, reset to false on each enable; Realshambtn
    /// acts only when a new toggle value differs from it.
    /// </summary>
    bool isRealAr;

    protected override void OnEnable()
    {
        isRealAr = false;

        // Every listener added here has a matching removal in OnDisable, so repeated
        // enable/disable cycles never stack duplicate handlers.
        backB.onClick.AddListener(Return);

        // Back navigation through UndoMgr stays blocked while this screen is enabled; OnDisable
        // sets it back to true.
        UndoMgr.canBack = false;

        RotateT.onValueChanged.AddListener(RotateBtnOnclick);

        cameraTexB.onClick.AddListener(OnCameraTexB);
        goodsB.onClick.AddListener(OnGoodsB);
        delB.onClick.AddListener(OnDelB);
        shareB.onClick.AddListener(OnShareB);
        resetB.onClick.AddListener(() => {
            cz_Panel.gameObject.SetActive(true);
        });
        rePosT.onValueChanged.AddListener(OnRePosT);

        cz_cancleB.onClick.AddListener(() => {
            cz_Panel.gameObject.SetActive(false);
        });
        cz_sureB.onClick.AddListener( OnResetB);

        gd_CloseB.onClick.AddListener(OnGuDingB);

        SelectT.onValueChanged.AddListener(SelectTOnclick);

        toZeroB.onClick.AddListener(ToZeroBOnclick);

        ts_CloseB.onClick.AddListener(() => { OnTsCloseB(false); });

        tishiB.onClick.AddListener(() => { OnTsCloseB( true); });

        realshamT.onValueChanged.AddListener(Realshambtn);

        cancleGdT.onValueChanged.AddListener(OnCancleGdT);

        // These are static events, so they must be unsubscribed in OnDisable or a disabled screen
        // would keep reacting to captures.
        CaptureAndSaveEventListener.onError += OnError;
        CaptureAndSaveEventListener.onSuccess += OnSuccess;

        // Runs after the listeners are attached, so toggle changes made during loading (such as
        // the delayed SelectT reset) reach their handlers.
        OnLoading();


    }
    protected override void OnDisable()
    {
        backB.onClick.RemoveListener(Return);
        UndoMgr.canBack = true;

        RotateT.onValueChanged.RemoveListener(RotateBtnOnclick);


        cameraTexB.onClick.RemoveListener(OnCameraTexB);
        goodsB.onClick.RemoveListener(OnGoodsB);
        delB.onClick.RemoveListener(OnDelB);
        shareB.onClick.RemoveListener(OnShareB);
        // The lambdas added in OnEnable have no stored reference to remove, so every listener on
        // these buttons is cleared instead.
        resetB.onClick.RemoveAllListeners();
        rePosT.onValueChanged.RemoveListener(OnRePosT);

        cz_cancleB.onClick.RemoveAllListeners();
        cz_sureB.onClick.RemoveListener(OnResetB);
        gd_CloseB.onClick.RemoveListener(OnGuDingB);

        ts_CloseB.onClick.RemoveAllListeners();

        realshamT.onValueChanged.RemoveListener(Realshambtn);

        cancleGdT.onValueChanged.RemoveListener(OnCancleGdT);

        SelectT.onValueChanged.RemoveListener(SelectTOnclick);
        tishiB.onClick.RemoveAllListeners();
        toZeroB.onClick.RemoveListener(ToZeroBOnclick);
        CaptureAndSaveEventListener.onError -= OnError;
        CaptureAndSaveEventListener.onSuccess -= OnSuccess;


        OnClosing();
    }

    protected override void Start()
    {
        base.Start();
        // Runs once per component lifetime, unlike the per-enable setup in OnEnable.
        X_SingletonMonoBehaviour<ARMgr>.Instance.SetArea(moveRectV4);

    }
    // 打开时处理事件
    private void OnLoading()
    {
        X_SingletonMonoBehaviour<ARMgr>.Instance.ArOc = true;
        CheckFirstOpenAR();
        // Copies SelectT's current state to the glow flag before CheckAr may schedule SelectT to
        // switch off.
        ARMgr.isShowGlow = SelectT.isOn;

        CheckAr();

        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(false);
    }
    /// <summary>
    /// Always starts with the real-AR toggle off and the fixed-position controls hidden. In
    /// single-model mode it hides the goods list and the reset, delete and goods buttons. In
    /// multi-model mode it turns SelectT off after 0.04 s, so SelectTOnclick passes false to
    /// ARMgr.SetSelectGlow.
    /// </summary>
    void CheckAr() {
        realshamT.isOn = false;

        if (isSingleAr != ARMgr.isSingleAr)
        {
            isSingleAr = ARMgr.isSingleAr;
        }

        scroll_ARGoods.gameObject.SetActive(!isSingleAr);
        resetB.gameObject.SetActive(!isSingleAr);
        delB.gameObject.SetActive(!isSingleAr);
        goodsB.gameObject.SetActive(!isSingleAr);

        if (!isSingleAr)
        {
            // Invoke looks the method up by its string name, so renaming OnSelectedFalse silently
            // stops this call.
            Invoke("OnSelectedFalse", .04f);
        }
        cancleGdT.gameObject.SetActive(false);
        gd_Panel.gameObject.SetActive(false);

    }

    void RealAR() {
        realshamT.isOn = true;
    }

    private void OnSelectedFalse()
    {
        SelectT.isOn = false;
    }

    //关闭时处理事件
    void OnClosing()
    {
        // The singleton may already be destroyed when this component disables, and Unity's bool
        // test on a destroyed object returns false, so the flag is then left alone.
        if(X_SingletonMonoBehaviour<ARMgr>.Instance)
        X_SingletonMonoBehaviour<ARMgr>.Instance.ArOc = false;
        scroll_ARGoods.Display(false);
    }

    private void Return()
    {
        X_Singleton<X_UIEnterMgr>.Instance.Undo();
    }

    /// <summary>
    /// 模型按钮
    /// </summary>
    void OnGoodsB() {
        scroll_ARGoods.Display(true);
    }
    /// <summary>
    /// 关闭提示
    /// </summary>
    void OnTsCloseB(bool b) {
        if (ts_Panel) {
            ts_Panel.SetActive(b);
        }
     
    }
    /// <summary>
    /// 关闭固定提示-取消固定按钮
    /// </summary>
    void OnGuDingB() {

        if (gd_Panel) {
            gd_Panel.SetActive(false);
        }

       // Turning rePosT off below also calls ARMgr.SH_FixPos(false) through OnRePosT; setting
       // cancleGdT on does nothing in OnCancleGdT, so no loop occurs.
       AR_True.isPlaneTo = false;

        rePosT.isOn = false;

        cancleGdT.isOn = true;
    }
    void OnCancleGdT(bool b) {
        // Only the switch to off does anything: it shows the fixed panel, sets AR_True.isPlaneTo
        // and turns rePosT on, which calls SH_FixPos(true). The reverse is done by OnGuDingB.
        if (!b) {
            if (gd_Panel)
            {
                gd_Panel.SetActive(true);
            }

            AR_True.isPlaneTo = true;

            rePosT.isOn = true;
        } 
    }
    /// <summary>
    /// 检测首次加载AR板块
    /// </summary>
    void CheckFirstOpenAR() {
        if (UserDataMgr.PlayerMemory.IsFirstUseAR)
        {
            OnTsCloseB(true);
            // The flag is cleared and written back through the PlayerMemory setter, so the tip
            // shows only on the first open.
            PlayerMemoryInfo newUser = UserDataMgr.PlayerMemory;
            newUser.IsFirstUseAR = false;
            UserDataMgr.PlayerMemory = newUser;
            return;
        }
        OnTsCloseB(false);
    }
    void RotateBtnOnclick(bool b) {
        // Toggle on puts ARMgr into rotate mode; off puts it into move mode.
        if (b)
            ARMgr.arState = ARState.rotate;
        else
            ARMgr.arState = ARState.move;

    }
    void SelectTOnclick(bool b) {
        ARMgr.SetSelectGlow(b);
    }
    void ToZeroBOnclick() {
        ARMgr.SetPos_S(Vector3.zero, .3f);
    }

    //截图
    void OnCameraTexB() {
        if (isCameraShot)
            return;
        isCameraShot = true;
        // Hides the UI before the capture; OnSuccess and OnError call SetUIDisplay(true, false) to
        // restore it.
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetUIDisplay(false, true);
        X_SingletonMonoBehaviour<CaptureSetting>.Instance.Capture();
    }
    void OnDelB(){
        X_SingletonMonoBehaviour<ARMgr>.Instance.DeleteSelect();
    }

    void OnShareB(){

        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(
            new MesSet("提示", "分享功能暂时关闭！"),
            null, null);
    }
    void OnShareOk() {
        isShare = false;
    }



    /// <summary>
    /// 重置
    /// </summary>
    void OnResetB() {
        // Reached only from cz_sureB, the confirm button of the panel that resetB opens.
        X_SingletonMonoBehaviour<ARMgr>.Instance.Clear(false);
    }

    /// <summary>
    /// 重定位按钮
    /// </summary>
    void OnRePosT(bool b) {
        X_SingletonMonoBehaviour<ARMgr>.Instance.SH_FixPos(b);
    }


    /// <summary>
    /// Shows the result panel with the error text as its body, restores the UI and allows the next
    /// capture.
    /// </summary>
    void OnError(string error)
    {
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetUIDisplay(true, false);
        if (jt_Panel && !jt_Panel.activeInHierarchy)
            jt_Panel.SetActive(true);
        if (jt_Panel_title)
            jt_Panel_title.text = "保持图片失败";
        if (jt_Panel_url)
            jt_Panel_url.text = error;
        isCameraShot = false;
    }
    /// <summary>
    /// Same as OnError, but with the success title and the message passed by the capture event.
    /// </summary>
    void OnSuccess(string msg)
    {
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetUIDisplay(true, false);
        if (jt_Panel && !jt_Panel.activeInHierarchy)
            jt_Panel.SetActive(true);
        if (jt_Panel_title)
            jt_Panel_title.text = "保持图片成功";
        if (jt_Panel_url)
            jt_Panel_url.text = msg;

        isCameraShot = false;
    }

    //智能AR开关
    void Realshambtn(bool b) {
        // Once support has been checked and found missing, any change to the toggle is forced back
        // to off.
        if (ARMgr.isSupportArChcked && !ARMgr.isSupportAr)
        {
            realshamT.isOn = false;
            return;
        }


        if (b != isRealAr)
        {
            isRealAr = b;

            if (b)
            {
                // Support is not yet known, so it is checked first; the return below keeps
                // OpenRealAr from running before the callback answers.
                if (!ARMgr.isSupportArChcked)
                {
                    X_SingletonMonoBehaviour<ARMgr>.Instance.CheckRealAr(false, () =>
                    {
                        if (ARMgr.isSupportAr)
                        {
                            OpenRealAr();

                            return;
                        }

                        // No support: this shows a message, deletes the real-AR objects, then
                        // turns the toggle off and makes it non-interactive.
                        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "当前设备不支持智能AR！"), null, null);
                        X_SingletonMonoBehaviour<ARMgr>.Instance.DelRealArObj();
                        realshamT.isOn = false;
                        realshamT.interactable = false;
                        return;

                    }
                    );
                    return;
                }

                OpenRealAr();
            }
            else
            {
                // Turning real AR off also hides the cancel-fixed toggle.
                X_SingletonMonoBehaviour<ARMgr>.Instance.CloseRealAr(true);

                cancleGdT.gameObject.SetActive(false);
            }
        }
    }

    void OpenRealAr() {
        X_SingletonMonoBehaviour<ARMgr>.Instance.OpenRealAr();
 
        cancleGdT.gameObject.SetActive(true);
        // Switching cancleGdT off triggers OnCancleGdT only if it was on. The explicit rePosT and
        // gd_Panel lines set the same state even when the toggle was already off.
        cancleGdT.isOn = false;//关闭固定状态
        rePosT.isOn = true ;//开启重定位功能
        if (gd_Panel)
        {
            gd_Panel.SetActive(true);
        }


    }

    void Update() {
        // Escape on Android, or the left arrow on any platform, acts as back.
        if ((Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)) || Input.GetKeyDown(KeyCode.LeftArrow)) {
            bool _isOpen = false;


            if (jt_Panel && jt_Panel.activeInHierarchy)
            {
                jt_Panel.SetActive(false);
                _isOpen = true;
            }
            if (ts_Panel && ts_Panel.activeInHierarchy)
            {
                ts_Panel.SetActive(false);
                _isOpen = true;
            }
            if (gd_Panel && gd_Panel.activeInHierarchy)
            {
                gd_Panel.SetActive(false);
                _isOpen = true;
            }

            // Back first closes every open overlay (result, tip and fixed panels). It navigates
            // back with Return only when none of them was open.
            if (!_isOpen)
            {
                Return();
            }

        }
    }

}
