/*
 * Trans is a mutable position/rotation pair. TransDoing registers a WaitForSec timer under a fresh
 * id in Start and, on each tick, copies this object's world x and/or y onto another Transform. Its
 * enable, disable and destroy callbacks resume, pause or remove that timer and show or hide the
 * target. TransEvent refills one Trans with local position and rotation every frame and raises an
 * event with it.
 */
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// 坐标信息
/// </summary>
public class Trans
{
    public Vector3 pos { get; set; }
    public Quaternion rot { get; set; }
    public Trans()
    {
    }
    public Trans(Vector3 v3, Quaternion qua)
    {
        pos = v3;
        rot = qua;
    }
    public void Set(Vector3 v3, Quaternion qua)
    {
        pos = v3;
        rot = qua;
    }
}

public class TransDoing : Item
{
    public Transform trans ;
    public bool posX;
    public bool posY;
    private long id;
    [Space(10)]
    public float spacing = 0.004f;
    void Start()
    {
        id = UTool.NewId;
        if (trans)
        {
            WaitForSec.Add(id, spacing, () =>
            {
                UpdateTrans();
            });
        }
    }

    private void OnEnable()
    {
        if (trans)
        {
            trans.gameObject.SetActive(true);
        }
        // On the first enable this runs before Start, so no timer is registered yet; the timer
        // starts active when Add creates it.
        WaitForSec.Start(id);
    }
    private void OnDisable()
    {
        if (trans)
        {
            trans.gameObject.SetActive(false);
        }        
        WaitForSec.Pause(id);
    }
    private void OnDestroy()
    {
        WaitForSec.Remove(id);
    }

    void UpdateTrans()
    {
        // Axes whose flag is off keep the target's own coordinate, and z is never changed.
        Vector3 temp = trans.position;
        if (posY)
        {
            temp.y = transform.position.y;
        }
        if (posX)
        {
            temp.x = transform.position.x;
        }
        trans.position = temp;
    }

}

/// <summary>
/// 坐标改变事件监听
/// </summary>
public class TransEvent : MonoBehaviour
{
    public OnTrans onTrans = new OnTrans();
    public Trans trans = new Trans();
    void Start()
    {

    }


    void Update()
    {
        //数据信息
        trans.Set(transform.localPosition, transform.localRotation);

        //UnityEvent 的内存优化处理，使用缓存对象
        if (onTrans != null)
        {
            // Every invocation passes the same Trans instance, so a listener that keeps it must
            // copy pos and rot.
            onTrans.Invoke(trans);
        }
    }

    public class OnTrans : UnityEvent<Trans> { }

}
