/*
 * Shows a short text message, runs the caller's open callback, waits showTime seconds (0.66 by
 * default) and then runs the close callback with itself. Close destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageC : MonoBehaviour {
    [SerializeField]
    GameObject panel;
    public GameObject Panel {
        get {
            return panel;
        }

        set {
            panel = value;
        }
    }

    [SerializeField]
    private Text cont;
    System.Action action;

    void Start() {

    }

    public async void Init(string conts, float showTime = 0.66f,
        System.Action<MessageC> mcOpen = null, System.Action<MessageC> mcClose = null) {

        // When a TextLength component is present, it receives the text instead of the text being
        // assigned directly.
        if (cont.GetComponent<TextLength>()) {
            cont.GetComponent<TextLength>().Init(conts);
        } else {
            cont.text = conts;
        }

        mcOpen?.Invoke(this);
        await UTool.WaitForSeconds(showTime);
        mcClose?.Invoke(this);
    }

    public void Close() {
        Destroy(gameObject);
    }
}
