/*
 * Personal center screen that shows a web page in a UniWebView over the panel's view object, with
 * one button whose role depends on whether a token is stored. Check reads the token and sets the
 * button label and the logined flag, and OnEnable runs it before wiring the buttons. When logged
 * in, the button hides the web view, asks for confirmation, then clears the stored credentials and
 * runs Check again; the view is shown again only on cancel. When not logged in, the button opens
 * the login panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PersonalCenter : X_UIBase
{

    public const string UIName = "ui_personalcenter";
    public Button back;

    public string url = "http://portal.example/Personal_Center/index.html";

    public UniWebView webView;

    public GameObject view;

    public Button zhuxiaoBtn;

    /// <summary>
    /// Cached by Check from the stored token and read when zhuxiaoBtn is pressed.
    /// </summary>
    private bool logined;


    protected override void OnEnable()
    {
        base.OnEnable();
        CameraMgr.Instance.SetUI(true);

        Check();

        back.onClick.AddListener(() =>
        {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();
        });

        zhuxiaoBtn.onClick.AddListener(() =>
        {
            ShowOrHide(false);
            if (logined)
            {
                MesMgr.Instance.CreateBt(new MesSet("提示", "确定注销"), () =>
                {
                    // The edited record is assigned back to UserDataMgr.PlayerMemory and
                    // UserDataMgr.Token is cleared too, so Check then finds no token and relabels
                    // the button.
                    PlayerMemoryInfo userinfo = UserDataMgr.PlayerMemory;

                    userinfo.password = "";
                    userinfo.Token = "";
                    UserDataMgr.Token = "";
                    userinfo.accountType = 200;
                    userinfo.headpic = "";
                    userinfo.accountId = -1;
                    UserDataMgr.PlayerMemory = userinfo;
                    X_SingletonMonoBehaviour<UserMgr>.Instance.isLogined = false;

                    Check();
                }, () =>
                 {
                     ShowOrHide(true);
                 });

            }
            else
            {
                string uiname = "ui_loginpanel";
                if (Screen.orientation == ScreenOrientation.Portrait)
                {
                    uiname = "pt_login";
                }
                new X_UIDo().
                    Message(uiname).
                    UISet(false, true, false, false, false).
                    UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default).
                    UIEnter(true).
                    Del();
            }
        });
    }



    protected override void OnDisable()
    {
        base.OnDisable();
        back.onClick.RemoveAllListeners();

        zhuxiaoBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Start does not call base.Start. It creates the web view only if none was assigned.
    /// </summary>
    protected override void Start()
    {
        if (webView == null)
        {
            webView = this.view.AddComponent<UniWebView>();
        }

        // The top edge sits below the view's top inset. For example, offsetMax.y = -120 with
        // basePToTop 0 gives top = 120, and the frame keeps a 3-pixel margin on the left, right
        // and bottom.
        float top = -this.view.GetComponent<RectTransform>().offsetMax.y + this.basePToTop;

        webView.Frame = new Rect(3, top, Screen.width - 6, Screen.height - top - 3);
        webView.Load(url);
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4F, null);
        webView.OnPageFinished += (view, statusCode, url) =>
        {
            Debug.Log("onpage finished...");
        };

        webView.OnMessageReceived += (view, message) =>
        {
            message.Path.Equals("");
            Debug.Log("message.path   " + message.Path);
            Debug.Log("message.rawMessage   " + message.RawMessage);
        };
    }

    void Check()
    {
        if (!UserDataMgr.Token.IsValid())
        {
            zhuxiaoBtn.GetComponentInChildren<Text>().text = "登录";
            logined = false;
        }
        else
        {
            logined = true;
            zhuxiaoBtn.GetComponentInChildren<Text>().text = "注销";
        }
    }


    /// <summary>
    /// Both branches use the same 0.4-second transition with no edge animation.
    /// </summary>
    public void ShowOrHide(bool flag)
    {
        if (flag)
        {
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4F, null);
        }
        else
        {
            webView.Hide(false, UniWebViewTransitionEdge.None, 0.4F, null);
        }
    }
}
