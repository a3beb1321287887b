/*
 * A scene singleton that spawns popup prefabs under mesP and hands each one its settings and
 * callbacks. Each factory instantiates a prefab, looks for the matching script on the new instance
 * and configures it. If the script is absent, the factory destroys the instance. The three
 * factories report their outcome differently: CreateBt returns a bool, CreateSb returns the
 * MessageB or null, and CreateC returns nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MesMgr : X_SingletonMonoBehaviour<MesMgr>
{ //需要作为单件调用，或者可以以元素返回 - 脚本索引 - 失活 - 销毁 - 作为通信机制的

    [SerializeField] Transform mesP; //预制件的 UI 根节点


    public GameObject mesObjA;
    public GameObject mesObjAB;
    public GameObject mesObjC;

    // Start is called before the first frame update
    void Start()
    {
    }

    //开关生成器
    public bool CreateBt(MesSet mesSet, System.Action sure = null, System.Action cancel = null)
    {
        var b = Instantiate(mesObjA, mesP);

        if (b.GetComponent<MessageA>()) //UI界面已经生成了脚本，什么time上都有执行，经过一段时间已经设置好;
        {
            b.GetComponent<MessageA>().SetMes(mesSet, sure, cancel);
        }
        else
        {
            Destroy(b);
            return false;
        }

        return true;
    }

    public MessageB CreateSb(MesSet mesSet, System.Action sure = null) //滚动按钮
    {
        // Any exception thrown while creating or configuring the popup is caught and becomes a
        // null result.
        try
        {
            var b = Instantiate(mesObjAB, mesP);

            MessageB mb = b.GetComponent<MessageB>();
            if (mb != null)
            {
                b.GetComponent<MessageB>().SetMes(mesSet, sure);
            }
            else
            {
                Destroy(b);
                return null;
            }

            return mb;
        }
        catch
        {
            return null; //应该有个False，或者空对象;
        }
    }

    //提示信息
    public void CreateC(string conts, float showTime = 0.66f, System.Action<MessageC> mcOpen = null,
        System.Action<MessageC> mcClose = null)
    {
        var c = Instantiate(mesObjC, mesP);

        if (c.GetComponent<MessageC>() != null)
        {
            c.GetComponent<MessageC>().Init(conts, showTime, mcOpen, mcClose);
        }
        else
        {
            Destroy(c);
        }
    }
}
