/*
 * Drives a phone registration form. One button requests an SMS code and starts a resend countdown.
 * The next button checks the phone, code and two matching passwords and sends a register request,
 * and a successful reply stores the returned token before opening the personal center. Back undoes
 * the last UI step, and the login button picks the login panel by screen orientation. Each enable
 * makes both action buttons non-interactable and shows a notice that password registration is
 * paused and phone quick login should be used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_UserRegisterPanel : X_UIBase
{
    public const string UIName = "ui_userregisterpanel";

    [SerializeField] private InputField teleIfd;
    [SerializeField] private InputField verificationCodeIfd;
    [SerializeField] private InputField pwdIfd;
    [SerializeField] private InputField pwdIfd1;
    [SerializeField] private Button obtainVeriCodeBtn;
    [SerializeField] private Button nextBtn;
    [SerializeField] private Text countDownTxt;
    public Toggle showDisablePwdTog;
    public Button back;
    public Button login;
    int MaxCount = 10;
    /// <summary>
    /// currCount above zero means a countdown is running; StartCountDown sets it and the code
    /// button reads it.
    /// </summary>
    int currCount;
    protected override void OnEnable()
    {

        base.OnEnable();

        back.onClick.AddListener(() =>
        {
            X_UIEnterMgr.Instance.Undo();
        });
        login.onClick.AddListener(() =>
        {
            string name = "ui_loginpanel";
            // Portrait screens open pt_login and others ui_loginpanel, entering from the right.
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                name = "pt_login";
            }
            new X_UIDo().Message(name)
                        .UISet(false, true, false)
                        .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Right)
                        .UIEnter(true)
                        .Del();
        });
        nextBtn.onClick.AddListener(NextBtnOnClick);
        obtainVeriCodeBtn.onClick.AddListener(() =>
        {
            if (currCount > 0)
            {
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", currCount.ToString() + "秒后重试"));
                return;
            }
            // The button is locked before the request so further taps cannot send more codes while
            // it is pending.
            obtainVeriCodeBtn.interactable = false;
            new JH_HttpIf.SmsSendCode(teleIfd.text).Do(SendSmsCodeCallback);
        });
        showDisablePwdTog.onValueChanged.AddListener(OnshowDisablePwdBtn);

        // These run after the listeners are added, so on every enable neither the code button nor
        // the next button can be clicked, whatever the handlers above do.
        obtainVeriCodeBtn.interactable = false;
        nextBtn.interactable = false;


        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "密码注册暂时停用！\n 请使用手机号快捷登录！"));
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // Lambdas were added to back, login and the code button, so they can only be cleared with
        // RemoveAllListeners; nextBtn is cleared the same way.
        back.onClick.RemoveAllListeners();
        login.onClick.RemoveAllListeners();
        nextBtn.onClick.RemoveAllListeners();
        obtainVeriCodeBtn.onClick.RemoveAllListeners();
        showDisablePwdTog.onValueChanged.RemoveListener(OnshowDisablePwdBtn);
    }

    void NextBtnOnClick()
    {
        string tele = teleIfd.text;
        string pwd = pwdIfd.text;
        string pwd1 = pwdIfd1.text;
        string vcode = verificationCodeIfd.text;
        // All five checks must pass; any failure shows one generic input error that does not say
        // which field is wrong.
        if ((tele.IsValid()) && (pwd.IsValid()) && (pwd1.IsValid())
            && (pwd == pwd1) && vcode.IsValid())
        {
            new JH_HttpIf.Register(tele, pwd, 2, vcode).Do(RegisterCallback);
        }
        else
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "输入信息有误"));
        }
    }
    void RegisterCallback(object obj)
    {
        // A null reply shows a registration error; a non-200 reply shows the server's msg.
        if (obj == null)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "注册出错！"));
            return;
        }

        HTTPPacketAck<object> data = Newtonsoft.Json.JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());

        if (data.code == 200)
        {
            // On 200 the data payload is deserialized again into Register.AckData to read the
            // token.
            JH_HttpIf.Register.AckData we_data = Newtonsoft.Json.JsonConvert.DeserializeObject<JH_HttpIf.Register.AckData>(data.data.ToString());
            // If the token fails IsValid, the method returns with no message at all.
            if (we_data.token.IsValid())
            {
                //保存token
                UserDataMgr.Token = we_data.token;
                // The personal center opens only after the user confirms the success message.
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "注册成功！"),
                    () =>
                    {
                        Debug.Log("get token .,l.");
                        string name = "ui_personalcenter";
                        if (Screen.orientation == ScreenOrientation.Portrait)
                        {
                            name = "ui_personalcenter";
                        }
                        new X_UIDo().Message(name)
                                    .UISet(false, true, false)
                                    .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default)
                                    .UIEnter(true)
                                    .Del();
                    });
                return;
            }
        }
        else
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", data.msg));
        }
    }
    IEnumerator StartCountDown()
    {
        // This always restarts at MaxCount, unlike the password change panel's version; from 10 it
        // waits eleven seconds and ends at -1.
        currCount = MaxCount;
        countDownTxt.gameObject.SetActive(true);
        countDownTxt.text = MaxCount.ToString();
        while (currCount >= 0)
        {
            yield return new WaitForSeconds(1f);
            currCount--;
            countDownTxt.text = currCount.ToString();
        }
        countDownTxt.gameObject.SetActive(false);
    }

    private void ObtainVeriCodeTogOnValueChange(bool b)
    {
        if (!b) return;
        string tele = teleIfd.text;

        if (tele == null) return;

        new JH_HttpIf.SmsSendCode(tele).Do(SendSmsCodeCallback);
    }

    void SendSmsCodeCallback(object obj)
    {
        // A null or non-200 reply is ignored silently; only success starts the countdown.
        if (obj == null) return;
        HTTPPacketAck<object> data = Newtonsoft.Json.JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        if (data.code == 200)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "发送验证码成功！"));
            StartCoroutine(StartCountDown());
        }
    }


    void OnshowDisablePwdBtn(bool b)
    {
        // On masks both password fields; ForceLabelUpdate makes the new mode show at once.
        if (b)
        {
            pwdIfd.inputType = InputField.InputType.Password;
            pwdIfd1.inputType = InputField.InputType.Password;
        }
        else
        {
            pwdIfd.inputType = InputField.InputType.Standard;
            pwdIfd1.inputType = InputField.InputType.Standard;
        }
        pwdIfd.ForceLabelUpdate();
        pwdIfd1.ForceLabelUpdate();
    }
}
