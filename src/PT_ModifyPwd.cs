/*
 * Password-change panel registered as pt_modifypwd; behaviour comes from UI_UserModifiyPwd.
 */
using UnityEngine; using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class PT_ModifyPwd : UI_UserModifiyPwd
{
    public new const string UIName = "pt_modifypwd";
}
