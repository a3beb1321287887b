/*
 * Base component for an AR view that holds its camera, with virtual hooks for subclasses to
 * override and helpers that forward to the camera's SimpleMouseScrollWheel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.ARFoundation;

public class AR_Base : MonoBehaviour
{
    public Camera cam;
    public SimpleMouseScrollWheel GetSmsw()
    {
        return cam.GetComponent<SimpleMouseScrollWheel>();
    }
    public void SetSMSWCamTrans()
    {
        // The four components of the origin are passed as separate arguments.
        var v = ResourceViewerMgr.Instance.GetOrign();
        GetSmsw().ResetToOrign(v.x, v.y, v.z, v.w);
    }
    public void SetCamTrans(Trans trans)
    {
        cam.transform.localPosition = trans.pos;
        cam.transform.localRotation = trans.rot;
    }

    public virtual void SH_FixPos(bool b)
    {

    }
    /// <summary>
    /// The default has no position to offer and returns null.
    /// </summary>
    public virtual Trans SetPos(Vector3 pos)
    {
        return null;
    }
    public virtual void SetSelectGlow(bool b)
    {

    }
    public virtual void SetArea(Vector4 rect)
    {
        cam.GetComponent<SimpleMouseScrollWheel>().SetRect(rect);
    }
}
