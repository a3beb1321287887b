/*
 * Login screen with two modes chosen by a pair of toggles: an SMS code mode and a password mode,
 * tracked by quiOrpwd (true means SMS). OnEnable wires every toggle, button and input field, and
 * OnDisable removes them. Every input edit goes through ChangeBtn: in password mode it enables the
 * login button, and in SMS mode it submits once a code has been requested and five characters are
 * typed. Sending a code starts a 60-second countdown held in currCount, which survives disabling
 * and resumes on re-enable. All login paths hand the server reply to UserMgr.LoginCallback.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LoginPanel : X_UIBase
{
    public const string UIName = "ui_loginpanel";

    [SerializeField] Toggle quickLoginT;
    [SerializeField] Toggle pwdLoginT;

    public GameObject quickLoginObj;
    public GameObject pwdLoginObj;

    [SerializeField] InputField accountIfd;
    [SerializeField] InputField smscodeIfd;
    [SerializeField] Button SendSmscodeBtn;
    [SerializeField] Text SendSmscodeMT;

    /// <summary>
    /// Length of the resend cooldown, in seconds.
    /// </summary>
    readonly int MaxCount = 60;

    /// <summary>
    /// Seconds left before another code may be sent. A positive value blocks resending and makes
    /// OnEnable resume the countdown.
    /// </summary>
    int currCount;
    /// <summary>
    /// True while the SMS panel is shown. It starts true, so the panel opens in SMS mode.
    /// </summary>
    bool quiOrpwd = true;
    /// <summary>
    /// Set after a successful code send, or in Start when an account is stored. It gates the
    /// automatic submit in ChangeBtn.
    /// </summary>
    bool getsmscoded = false;

    [SerializeField] InputField pwdIfd;
    [SerializeField] Button loginBtn;
    [SerializeField] Button quickExBtn;
    [SerializeField] Button forgetPwdBtn;
    [SerializeField] Button registerBtn;
    public Button weixinLoginBtn;

    public Button returnBtn;

    protected override void OnEnable()
    {
        base.OnEnable();
        CameraMgr.Instance.SetUI(true);

        // Only the toggle that turns on acts, so the off event of the other toggle changes
        // nothing.
        quickLoginT.onValueChanged.AddListener((b) =>
        {
            if (b)
            {
                quickLoginObj.SetActive(b);
                pwdLoginObj.SetActive(!b);
                quiOrpwd = b;
                ChangeBtn("");
            }
        });

        pwdLoginT.onValueChanged.AddListener((b) =>
        {
            if (b)
            {
                quickLoginObj.SetActive(!b);
                pwdLoginObj.SetActive(b);
                quiOrpwd = !b;
                ChangeBtn("");
            }
        });
        loginBtn.onClick.AddListener(LoginBtnOnclick);
        registerBtn.onClick.AddListener(RegisterBtnOnclick);
        SendSmscodeBtn.onClick.AddListener(OnSendValidateXiugai);
        accountIfd.onValueChanged.AddListener(ChangeBtn);
        pwdIfd.onValueChanged.AddListener(ChangeBtn);
        smscodeIfd.onValueChanged.AddListener(ChangeBtn);
        weixinLoginBtn.onClick.AddListener(WeixinLoginBtnOnclick);
        forgetPwdBtn.onClick.AddListener(OnForgetPwdBtn);
        quickExBtn.onClick.AddListener(QuickExBtnOnclick);
        if (returnBtn)
            returnBtn.onClick.AddListener(ReturnBtnOnClick);

        // Refreshes the button once so its state matches the prefilled fields before any edit.
        ChangeBtn("");

        if (currCount > 0)
            StartCoroutine(StartCountDown());
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        quickLoginT.onValueChanged.RemoveAllListeners();
        pwdLoginT.onValueChanged.RemoveAllListeners();
        loginBtn.onClick.RemoveAllListeners();
        registerBtn.onClick.RemoveAllListeners();
        SendSmscodeBtn.onClick.RemoveListener(OnSendValidateXiugai);
        accountIfd.onValueChanged.RemoveAllListeners();
        pwdIfd.onValueChanged.RemoveAllListeners();
        smscodeIfd.onValueChanged.RemoveAllListeners();
        forgetPwdBtn.onClick.RemoveListener(OnForgetPwdBtn);
        quickExBtn.onClick.RemoveAllListeners();

        if (returnBtn)
            returnBtn.onClick.RemoveAllListeners();

        weixinLoginBtn.onClick.RemoveAllListeners();
    }

    private void ReturnBtnOnClick()
    {
        X_Singleton<X_UIEnterMgr>.Instance.Undo();
    }

    private void QuickExBtnOnclick()
    {
        // Guest login sends the current timestamp as its argument and passes no success action.
        new JH_HttpIf.GuestLogin(RectTool.GetTimeStamp(false).ToString()).Do((obj) =>
        {
            UserMgr.Instance.LoginCallback(obj, null);
        });
    }

    /// <summary>
    /// The argument is ignored; the method reads the fields directly, so toggles can call it with
    /// an empty string.
    /// </summary>
    private void ChangeBtn(string str)
    {
        if (!quiOrpwd)
        {
            loginBtn.gameObject.SetActive(true);
            if (!accountIfd.text.IsValid() || !pwdIfd.text.IsValid())
            {
                loginBtn.interactable = false;
                // A disabled button gets light grey text; an enabled one gets white text.
                loginBtn.GetComponentInChildren<Text>().color = new Color(0.94f, 0.94f, 0.94f);
            }
            else
            {
                loginBtn.interactable = true;
                loginBtn.GetComponentInChildren<Text>().color = Color.white;
            }
        }
        else
        {
            loginBtn.gameObject.SetActive(false);
            if (getsmscoded)
            {
                // For example, typing the fifth digit submits the login. Each further edit, while
                // the text stays at five or more characters, submits again.
                if (smscodeIfd.text.Length >= 5)
                {
                    LoginBtnOnclick();
                }
            }
        }
    }

    private void RegisterBtnOnclick()
    {
        string uiname = "ui_userregisterpanel";
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            uiname = "pt_register";
        }
        // In portrait orientation the register screen opens as pt_register instead of
        // ui_userregisterpanel.
        new X_UIDo().Message(uiname).UISet(false, true, false, false, false).UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Right).UIEnter(true).Del();
    }

    protected override void Start()
    {
        base.Start();
               // Prefills both fields from stored player data. A stored account sets getsmscoded,
               // so a typed code can submit without requesting a new one.
               PlayerMemoryInfo userInfo = UserDataMgr.PlayerMemory;


        accountIfd.text =userInfo.account;
        pwdIfd.text = userInfo.password;

        if (userInfo.account.IsValid())
        {//自动登录
            getsmscoded = true;
        }

        Debug.Log("start auto load..." + DateTime.Now);
    }

    private void OnSendValidateXiugai()
    {
        // While the cooldown runs, a message with the remaining seconds is shown instead of
        // sending.
        if (currCount > 0)
        {
            MesSet mesSet = new MesSet("提示", currCount.ToString() + "秒后重试");
            MesMgr.Instance.CreateBt(mesSet);
            return;
        }

        new JH_HttpIf.SmsSendCode(accountIfd.text).Do(SendCodeCallback);
    }

    private void SendCodeCallback(object obj)
    {

        // A null reply is treated as a failed send.
        if (obj == null)
        {
            MesSet mesSet = new MesSet("提示", "发送验证码失败！");
            MesMgr.Instance.CreateBt(mesSet);
            return;
        }

        // Only reply code 200 counts as success and starts the cooldown.
        HTTPPacketAck<object> code = JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        if (code.code == 200)
        {
            getsmscoded = true;
            MesSet mesSet = new MesSet("提示", "发送验证码成功！");
            MesMgr.Instance.CreateBt(mesSet);
            StartCoroutine(StartCountDown());
        }
        else
        {
            MesSet mesSet = new MesSet("提示", "发送验证码失败！");
            MesMgr.Instance.CreateBt(mesSet);
        }
    }

    IEnumerator StartCountDown()
    {
        // Waits one frame before touching the button.
        yield return null;

        SendSmscodeBtn.enabled = false;
        SendSmscodeBtn.GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f);

        // A fresh start sets the count to 60; a resumed countdown keeps the seconds already
        // remaining.
        if (currCount <= 0)
            currCount = MaxCount;

        SendSmscodeMT.gameObject.SetActive(true);
        SendSmscodeMT.text = currCount.ToString();

        // Lowers the count by one each second and shows the new value.
        while (currCount >= 0)
        {
            yield return new WaitForSeconds(1);
            currCount--;
            SendSmscodeMT.text = currCount.ToString();
        }

        SendSmscodeMT.gameObject.SetActive(false);
        SendSmscodeBtn.enabled = true;
        // Restores the active text colour from its hex byte values.
        SendSmscodeBtn.GetComponent<Text>().color = new Color(0x0A / 255F, 0xB0 / 255F, 0xFA / 255F);

        StopCoroutine(StartCountDown());
    }

    void OnForgetPwdBtn()
    {
        string uiname = "ui_usermodifiypwd";
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            uiname = "pt_modifypwd";
        }
        new X_UIDo().Message(uiname).UISet(false, true, false, false, false).UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Right).UIEnter(true).Del();
    }

    private void LoginBtnOnclick()
    {
        if (!accountIfd.text.IsValid())
        {
            MesSet mesSet = new MesSet("提示", "账户未输入！");
            MesMgr.Instance.CreateBt(mesSet);
            return;
        }

        // SMS mode needs a code and password mode needs a password; either missing value shows a
        // message and sends nothing.
        if (quiOrpwd)
        {
            if (!smscodeIfd.text.IsValid())
            {
                MesSet mesSet = new MesSet("提示", "验证码未输入！");
                MesMgr.Instance.CreateBt(mesSet);
                return;
            }

            new JH_HttpIf.QuickLogin(accountIfd.text, smscodeIfd.text).Do(LoginCallback);
        }
        else
        {
            if (!pwdIfd.text.IsValid())
            {
                MesSet mesSet = new MesSet("提示", "密码未输入！");
                MesMgr.Instance.CreateBt(mesSet);
                return;
            }


            // The password is stored in player memory before the request, whatever the login
            // result.
            PlayerMemoryInfo userinfo = UserDataMgr.PlayerMemory;
            userinfo.password = pwdIfd.text;
            UserDataMgr.PlayerMemory = userinfo;
            new JH_HttpIf.Login(accountIfd.text, pwdIfd.text).Do(LoginCallback);
        }

    }

    private void LoginCallback(object obj)
    {

        // On success the typed code is cleared and the personal center opens.
        UserMgr.Instance.LoginCallback(obj, (b) =>
        {
            smscodeIfd.text = "";

            string uiname = "ui_personalcenter";
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                uiname = "ui_personalcenter";
            }
            new X_UIDo().Message(uiname).UISet(false, true, false, false, false).UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default).UIEnter(true).Del();
        });

    }
    private void AutoLoad()
    {
        LoginBtnOnclick();
        QuickExBtnOnclick();
    }
    private void GuestLoginCallback(List<object> str)
    {


    }

    private void WeixinLoginBtnOnclick()
    {

    }

    void Update()
    {

    }
}
