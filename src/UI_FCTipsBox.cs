/*
 * One-button message box: OnShow fills in the text, stores an optional confirm callback and shows
 * the panel; the sure button hides the panel and then runs that callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_FCTipsBox : MonoBehaviour
{

    public GameObject panel;
    public Button SureBtn;
    public Text Mes;
    public Text titles;

    private System.Action _ConfirmAction;
    private System.Action _CancleAction;

    public System.Action ConfirmAction { get { return _ConfirmAction; } set { _ConfirmAction = value; } }

    private void OnEnable()
    {
        SureBtn.onClick.AddListener(OnSureBtnClick);
    }

    private void OnDisable()
    {
        SureBtn.onClick.RemoveListener(OnSureBtnClick);
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="mes">提示</param>
    /// <param name="title">标题</param>
    /// <param name="sure">确认按钮</param>
    public void OnShow(string mes, string title = "",System.Action sure=null)
    {
        panel.gameObject.SetActive(true);
        Mes.text = mes;
        titles.text = title;
        // Each OnShow replaces the earlier callback, so a call without sure also clears any
        // previous one.
        ConfirmAction = sure;
    }

    private void OnSureBtnClick()
    {
        // The panel is hidden before the callback runs, so a callback that calls OnShow again
        // leaves the box visible.
        panel.gameObject.SetActive(false);
        if(ConfirmAction != null)
        {
            ConfirmAction();
        }
    }

    
}
