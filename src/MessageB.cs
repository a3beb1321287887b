/*
 * Shows a message box with a title, body text, an optional confirm button and a progress bar whose
 * fill and percent label creep toward a value given to SetScrollFloat. SetMes applies the layout
 * and text. OnEnable resets the progress and registers ClampF with WaitForSec under a fresh id,
 * and OnDisable removes that entry and the button listener. When the shown progress passes 0.99,
 * or the confirm button is pressed, the object is destroyed, or only deactivated for reuse when
 * isDestroy is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageB : MonoBehaviour {
    [SerializeField]
    private RectTransform panel;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text cont;
    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private Text bt;
    [SerializeField]
    private Button sure;

    System.Action action;
    float bty;
    float btwidth = 680;

    long id;

    private void Start() {
        // Replaces the 680 default with the bar's real width, which ClampF multiplies by the
        // progress to place the percent label.
        btwidth = scrollbar.GetComponent<RectTransform>().rect.width;
        bty = bt.GetComponent<RectTransform>().anchoredPosition.y;
    }

    private void OnEnable() {
        if (base.gameObject != null) {
            base.gameObject.SetActive(true);
        }
        // Resetting these lets a box that was deactivated and enabled again restart from zero and
        // close once more.
        fc = 0;
        fb = 0;
        isDesed = false;
        sure.onClick.AddListener(OnSure);
        id = UTool.NewId;
        WaitForSec.Add(id, 0.002f, () => { ClampF();});
    }

    private void OnDisable() {
        sure.onClick.RemoveAllListeners();
        WaitForSec.Remove(id);
    }

    public void SetMes(MesSet mesSet, System.Action _action) {
        if (mesSet != null) {
            if (panel) {
                if (mesSet.panelRectSet) {
                    panel.localPosition = mesSet.panelRect.position;
                    panel.sizeDelta = mesSet.panelRect.size;
                }
                if (mesSet.panelColorSet) {
                    if (panel.GetComponent<Image>()) {
                        panel.GetComponent<Image>().color = mesSet.panelColor;
                    }
                }
            }

            if (scrollbar) {
                scrollbar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mesSet.B_ProHeight);
            }
            if (sure) {
                sure.gameObject.SetActive(mesSet.B_hasSure);
            }
            if (title) {
                title.text = mesSet.title;
            }
            if (cont) {
                cont.text = mesSet.cont;
            }
        }

        action = _action;
        btwidth = scrollbar.GetComponent<RectTransform>().rect.width;
        bty = bt.GetComponent<RectTransform>().anchoredPosition.y;
    }

    //////////////////////////////////////////////////////////////////////////
    public bool isDestroy = true;
    public void SetScrollFloat(float f) {
        fb = f;
    }

    float fb;
    float fc;
    private void ClampF() {
        // A negative target counts as full.
        if (fb < 0) {
            fb = 1;
        }
        float t = fb - fc;
        if (t > 0) {
            float d = 0.01f;
            // Far from the target the step grows with the square of the gap, and near it a fixed
            // 0.01 is used. For example, with fc 0 and fb 0.8, t is 0.8, d is 0.32 and fc becomes
            // 0.32; the next d is 0.1152.
            if (t > 0.2f) {
                d = t * t * 0.5f;
            }
            fc = fc + d > fb ? fb : fc + d;
            scrollbar.size = fc > 1 ? 1 : fc;
            // With btwidth 680 and fc 0.5, the label sits at x 340 and reads "50%".
            bt.GetComponent<RectTransform>().anchoredPosition = new Vector2(btwidth * fc, bt.GetComponent<RectTransform>().anchoredPosition.y);
            bt.text = Mathf.RoundToInt(fc * 100) + "%";
            //DestroySelf
            if (!isDesed && fc > 0.99f) {
                // isDesed makes DestroySelf be scheduled once, however often ClampF runs past
                // 0.99.
                isDesed = true;
                Invoke("DestroySelf", 0.01f);
            }
        }
    }
    bool isDesed = false;

    private void OnSure() {
        if (action != null)
            action();
        Invoke("DestroySelf", 0.02f);
    }

    private void DestroySelf() {
        // When only hidden, OnDisable still drops the listener and the WaitForSec entry.
        if(isDestroy)
            Destroy(base.gameObject);
        else
            base.gameObject.SetActive(false);
    }
}
