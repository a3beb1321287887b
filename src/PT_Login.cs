/*
 * Login panel registered as pt_login; all behaviour comes from UI_LoginPanel.
 */
using UnityEngine; using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class PT_Login : UI_LoginPanel {
    public new const string UIName = "pt_login";
}
