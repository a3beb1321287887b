/*
 * Registration panel registered as pt_register; behaviour comes from UI_UserRegisterPanel.
 */
using UnityEngine; using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class PT_Register : UI_UserRegisterPanel
{
    public new const string UIName = "pt_register";
}
