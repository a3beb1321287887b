/*
 * Drives a confirm dialog that has either a single confirm button or a confirm/cancel pair. SetMes
 * copies text, sizes and colors from a MesSet, stores the callbacks, and chooses the layout by
 * whether a cancel callback was given. A click runs the stored callback and then destroys the
 * dialog. Cancel always closes it, while confirm closes it only when sureClose is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageA : MonoBehaviour //确定与取消按钮的事件绑定二合一
{
    [SerializeField] Text title;
    [SerializeField] Text cont;
    [SerializeField] Button onlySureB;
    [SerializeField] Button sureB;
    [SerializeField] Button cancelB;

    [SerializeField] GameObject sureObj;
    [SerializeField] GameObject sureCanObj;

    System.Action sureAction = null;
    System.Action cancelAction = null;

    private bool sureClose = true;

    void OnEnable()
    {
        onlySureB.onClick.AddListener(OnSure);
        sureB.onClick.AddListener(OnSure);
        cancelB.onClick.AddListener(OnCancel);
    }

    /// <summary>
    /// This also runs when the object is destroyed, so a closed dialog drops its handlers. The
    /// cancel button loses only OnCancel.
    /// </summary>
    void OnDisable()
    {
        onlySureB.onClick.RemoveAllListeners();
        sureB.onClick.RemoveAllListeners();
        cancelB.onClick.RemoveListener(OnCancel);
    }

    void OnSure()
    {
        sureAction?.Invoke();

        if (sureClose == true)
        {
            Destroy(gameObject);
        }
    }

    void OnCancel()
    {
        cancelAction?.Invoke(); //添加了回调则处理;-主要在sureClose上作文章;
        Destroy(gameObject);
    }

    public void SetMes(MesSet mesSet, System.Action _sure, System.Action _cancel)
    {
        // With a null MesSet, the text keeps its prefab values and sureClose stays true.
        if (mesSet != null)
        {
            if (title)
            {
                title.text = mesSet.title;
                title.fontSize = mesSet.titleSize;
                title.color = mesSet.titleColor;
            }

            if (cont)
            {
                cont.text = mesSet.cont;
                cont.fontSize = mesSet.contSize;
                cont.color = mesSet.contColor;
            }

            sureClose = mesSet.A_sureClose;
        }


        sureAction = _sure;
        cancelAction = _cancel;

        //存在的问题，两个按钮高度不一，作为安卓安装界面问题不大canvas会自动刷新，这里需要做处理
        if (_cancel == null)
        {
            sureObj.SetActive(true);
            sureCanObj.SetActive(false);
        }
        else
        {
            sureCanObj.SetActive(true);
            sureObj.SetActive(false);
        }
    }
}
