/*
 * Drives a bottom tab bar whose toggles open a page each through X_UIDo, and which can slide off
 * screen and back. Listeners are attached in OnEnable and removed in OnDisable, together with the
 * DoMove registration in AssignSys. SelectTog maps a tab index to its page and tracks selectId and
 * lastSelectId. ToAR checks camera permission first, and if the permission is refused it puts the
 * bar back on the previous tab through DoMenu, which changes the toggle without reopening a page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_RootBottom : X_UIBase {
    //————————————————————————————————————————
    public const string UIName = "ui_rootbottom";
    //————————————————————————————————————————
    public RectTransform panel;
    public List<Toggle> mainTogs;

    /// <summary>
    /// showHideF is true until the first DoMove, so that first call always applies a position.
    /// </summary>
    bool showHide;
    bool showHideF = true;

    public float height = 150;
    /// <summary>
    /// Page names by index: 0 to 4 match the tabs in SelectTog, and 5 is the login page used by
    /// ToMy.
    /// </summary>
    List<string> turnS;
    bool isTurn = true;

    List<int> turnL = new List<int>();
    int selectId;
    int lastSelectId;

    //————————————————————————————————————————
    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        AwakeSet();

        turnS = new List<string>() {
            "pt_homepage",
            "pt_diy",
            "pt_ar",
            "pt_goodstype",
            "ui_personalcenter",
            "pt_login",
        };
    }

    protected override void OnEnable() {
        for (int i = 0; i < mainTogs.Count; i++) {
            if (mainTogs[i] != null) {
                // Copying i gives each listener its own index; capturing the loop variable would
                // give every listener the value left after the loop.
                int index = i;
                mainTogs[i].onValueChanged.AddListener((bool b) => SelectTog(index,b));
            }
        }
        // Other code can call DoMove through this name, and OnDisable removes it with the same
        // name.
        AssignSys.AddAss<bool, bool>("UI_RootBottom_DoMove", DoMove);
    }

    protected override void OnDisable() {
        for (int i = 0; i < mainTogs.Count; i++) {
            if (mainTogs[i] != null) {
                mainTogs[i].onValueChanged.RemoveAllListeners();
            }
        }
        AssignSys.RemoveAt<bool, bool>("UI_RootBottom_DoMove", DoMove);
    }

    //------------------
    private void AwakeSet() {
        if (panel && IsFullFaceScreen_HasHome() && panel.childCount > 0) {
            // When IsFullFaceScreen_HasHome is true, the first child of panel is made 240 tall.
            panel.GetChild(0).GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 240);
        }
    }
    //++++++++++++++++++
    private void SelectTog(int i, bool b) {
        // A toggle turning off, or a re-selection of the current tab, opens nothing.
        if (b && selectId != i) {
            switch (i) {
                case 0:
                    ToHome();
                    break;
                case 1:
                    ToDiy();
                    break;
                case 2:
                    ToAR();
                    break;
                case 3:
                    ToType();
                    break;
                case 4:
                    ToMy();
                    break;
                default:
                    break;
            }
            selectId = i;
            // lastSelectId is the tab to return to if AR is refused, so entering AR keeps it.
            if (i != 2) lastSelectId = selectId;
        }
    }

    //首页
    public void ToHome() {
        new X_UIDo()
            .Message(turnS[0], null)
            .UISet(true, true, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }
    //定制
    public void ToDiy() {
        new X_UIDo()
            .Message(turnS[1], null)
            .UISet(true, true, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }
    //扫描
    public void ToAR(bool b= true) {

        var permissionFlag = PermissionMgr.Instance.CheckCamera();

        try {
            if (!permissionFlag) {
                // Copied before the message box so its callback returns to the tab chosen before
                // AR, even though SelectTog sets selectId to 2 afterwards.
                int _lastSelectId = lastSelectId;
                MesMgr.Instance.CreateBt(new MesSet("提示", "没用通过数据或相机使用权限!"), () => {
                    // Goes back to that tab without opening its page, then asks for camera
                    // permission after 0.3 s.
                    DoMenu(_lastSelectId);
                    lastSelectId = _lastSelectId;
                    //隐私权限
                    PermissionMgr.Instance.SetPermissionCamera(0.3f);
                });
            } else {
                EnterAr(b);
            }
        } catch  {
            //用户未决择时进行回退
            if (permissionFlag) {
                EnterAr(b);
            } else {
                Invoke("ArReturn", 0.1f);
            }
        }
    }

    //用户未决择时进行回退
    private void ArReturn() {
        DoMenu(lastSelectId);
    }

    private void EnterAr(bool b) {
        // With the default b true, isSingleAr becomes false; ToAR(false) sets it to true.
        ARMgr.isSingleAr = !b;
        new X_UIDo()
            .Message(turnS[2], null)
            .UISet(false, false, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }

    //商品分类
    public void ToLearn() {
        // Opens the same page as ToType.
        new X_UIDo()
            .Message(turnS[3], null)
            .UISet(true, true, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }
    //商品分类
    public void ToType() {
        new X_UIDo()
            .Message(turnS[3], null)
            .UISet(true, true, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }

    //个人中心
    public void ToMy() {
        string _turnS = turnS[4];
        // Without a valid token, the login page opens in place of the personal center.
        if (!UserDataMgr.Token.IsValid()) {
            _turnS = turnS[5];
            if(Screen.orientation == ScreenOrientation.Portrait) {
                _turnS = turnS[5];
            }
        }
        new X_UIDo()
            .Message(_turnS, null)
            .UISet(false, true, false, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
            .UIEnter()
            .Del();
    }

    //++++++++++++++++++
    public void DoMenu(int i, bool noEnter = true) {
        if (noEnter) {
            // Setting selectId first means that the SelectTog call raised by isOn sees the same
            // index and opens no page, so only the toggle changes.
            selectId = i;
        }
        mainTogs[selectId].isOn = true;
    }

    //++++++++++++++++++
    public void DoMove(bool _showHide, bool doing = true) {

        // After the first call, a request for the state already set returns early.
        if (showHide == _showHide && !showHideF)
            return;

        showHide = _showHide;
        float t = 0.26f;

        // With height 150 the bar hides at y -150, tweened over 0.26 s, or set at once when doing
        // is false.
        if (doing) {
            if (showHide) {
                panel.DOAnchorPosY(0, t);
            } else {
                panel.DOAnchorPosY(-height, t, true);
            }
        } else {
            Vector2 v = panel.anchoredPosition;
            if (showHide) {
                v.y = 0;
            } else {
                v.y = -height;
            }
            panel.anchoredPosition = v;
        }
        showHideF = false;
    }
}//Func End
