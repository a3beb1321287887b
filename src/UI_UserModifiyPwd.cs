/*
 * Lets a user change a password with a phone code. The send button requests an SMS code, and a 200
 * reply starts a countdown that blocks resending. The submit button checks the account and both
 * password fields before sending the change request. A successful change shows a message whose
 * confirm action logs in with the stored account and password, then opens the personal center.
 * Listeners are added in OnEnable and removed in OnDisable, and currCount is shared by the send
 * handler, the countdown coroutine and OnEnable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_UserModifiyPwd : X_UIBase
{
    public const string UIName = "ui_usermodifiypwd";

    [SerializeField] private Button back;
    public InputField Account_XG;
    public InputField Validate_XG;
    public Button SendValidate_XG;
    public InputField Pwd_XG;
    public InputField Pwd_XG1;
    public Button Login_XG;
    [SerializeField] private Text countDownTxt;
    public Toggle showDisablePwdTog;
    /// <summary>
    /// MaxCount is the countdown length in seconds; a currCount above zero means a countdown is
    /// running and resending is refused.
    /// </summary>
    int MaxCount = 10;
    int currCount;
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        back.onClick.AddListener(() =>
        {
            X_UIEnterMgr.Instance.Undo();
        });
        SendValidate_XG.onClick.AddListener(OnSendValidateXiugai);
        Login_XG.onClick.AddListener(OnLoginXiugai);
        showDisablePwdTog.onValueChanged.AddListener(OnshowDisablePwdBtn);

        // A countdown that a disable stopped goes on from where it was.
        if (currCount > 0)
            StartCoroutine(StartCountDown());
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // The back listener is a lambda with no kept reference, so RemoveAllListeners clears it;
        // the others are removed by method so each OnEnable does not stack duplicates.
        back.onClick.RemoveAllListeners();
        SendValidate_XG.onClick.RemoveListener(OnSendValidateXiugai);
        Login_XG.onClick.RemoveListener(OnLoginXiugai);
        showDisablePwdTog.onValueChanged.RemoveListener(OnshowDisablePwdBtn);
    }
    void SendCodeCallback(object obj)
    {
        if (obj == null) return;
        HTTPPacketAck<object> data = Newtonsoft.Json.JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        // Only a 200 code starts the countdown; a null reply or any other code is dropped without
        // a message.
        if (data.code == 200)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "发送验证码成功！"));
            StartCoroutine(StartCountDown());
        }
    }
    void OnSendValidateXiugai()
    {
        // While a countdown runs, the user is told how many seconds remain instead of getting a
        // new code.
        if (currCount > 0)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", currCount.ToString() + "秒后重试"));
            return;
        }
        new JH_HttpIf.SmsSendCode(Account_XG.text).Do(SendCodeCallback);
    }
    /// <summary>
    /// account and pwd keep the last submitted values so the success popup's login uses them, not
    /// whatever the fields hold when the popup is confirmed.
    /// </summary>
    string account;
    string pwd;
    void OnLoginXiugai()
    {
        if (!Account_XG.text.IsValid())
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "账户输入错误！"));
            return;
        }
        // Both password fields must pass IsValid and match exactly; the verification code is sent
        // as typed without a check.
        if ((!Pwd_XG.text.IsValid()) || (!Pwd_XG1.text.IsValid()))
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "密码输入错误！"));
            return;
        }
        if (Pwd_XG.text != Pwd_XG1.text)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "两次密码输入不同！"));
            return;
        }
        account = Account_XG.text;
        pwd = Pwd_XG.text;
        string validate = Validate_XG.text;
        // The matched password goes in both password arguments.
        new JH_HttpIf.UserModifiyPwd(account, pwd, pwd, validate).Do(RegisterCallback);
    }
    IEnumerator StartCountDown()
    {
        // The send button is turned off and greyed for the whole countdown, then restored to white
        // at the end.
        SendValidate_XG.enabled = false;
        SendValidate_XG.GetComponent<Image>().color = new Color(0.75f, 0.75f, 0.75f);
        // A fresh start only happens when idle, so a resumed countdown keeps its remaining
        // seconds.
        if (currCount <= 0)
            currCount = MaxCount;
        countDownTxt.gameObject.SetActive(true);
        countDownTxt.text = currCount.ToString();
        // From 10 the loop waits eleven seconds and leaves currCount at -1, which the > 0 checks
        // treat as idle.
        while (currCount >= 0)
        {
            yield return new WaitForSeconds(1f);
            currCount--;
            countDownTxt.text = currCount.ToString();
        }
        countDownTxt.gameObject.SetActive(false);
        SendValidate_XG.enabled = true;
        SendValidate_XG.GetComponent<Image>().color = Color.white;
    }
    void RegisterCallback(object obj)
    {
        if (obj == null) return;
        HTTPPacketAck<object> data = Newtonsoft.Json.JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        // A non-200 reply shows the server's msg text and stops there.
        if (data.code != 200)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", data.msg));
            return;
        }

        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(
            new MesSet("提示", "修改成功，确定并登录..."),
            () =>
            {
                // This runs only when the user confirms the success message; after UserMgr handles
                // the login reply, ui_personalcenter opens as a stretched panel.
                new JH_HttpIf.Login(account, pwd).Do((_obj) =>
                {
                    X_SingletonMonoBehaviour<UserMgr>.Instance.LoginCallback(_obj,
                        (b) =>
                        {
                            string name = "ui_personalcenter";
                            if (Screen.orientation == ScreenOrientation.Portrait)
                                name = "ui_personalcenter";
                            new X_UIDo().Message(name)
                                                 .UISet(false, true, false)
                                                 .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
                                                 .UIEnter(true)
                                                 .Del();
                        });
                });
            });
    }
    void LoginCallback(object obj)
    {
        PlayerMemoryInfo data = UserDataMgr.PlayerMemory;

        data.password = pwd;
        UserDataMgr.PlayerMemory = data;
        X_SingletonMonoBehaviour<UserMgr>.Instance.LoginCallback(obj);
    }

    void OnshowDisablePwdBtn(bool b)
    {
        // On masks both password fields and off shows them as plain text; ForceLabelUpdate redraws
        // the text at once in the new mode.
        if (b)
        {
            Pwd_XG.inputType = InputField.InputType.Password;
            Pwd_XG1.inputType = InputField.InputType.Password;
        }
        else
        {
            Pwd_XG.inputType = InputField.InputType.Standard;
            Pwd_XG1.inputType = InputField.InputType.Standard;
        }
        Pwd_XG.ForceLabelUpdate();
        Pwd_XG1.ForceLabelUpdate();
    }
}
