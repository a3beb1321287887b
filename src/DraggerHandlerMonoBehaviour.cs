/*
 * Base class for UI handles that are dragged on a snapped grid while the drawer is in Drag mode.
 * Start caches the RectTransform, a plane derived from it and the Image. Drag and end-drag
 * callbacks write the snapped pointer position to currInputPos for subclasses to use.
 * DrawerMgr.isDragOnGrid is cleared at drag start and set again at drag end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Dest.Math;

public class DraggerHandlerMonoBehaviour : DoubleClickMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    protected Vector3 pointerOffset = Vector3.zero;
    protected Vector2 orignPos;
    protected Vector2 currInputPos;
    protected RectTransform mTran;
    protected Plane mPlane;
    public Image imgCom;

    protected void Init()
    {
        mTran = transform as RectTransform;

        // Without a RectTransform, mPlane stays at its default value.
        if (mTran != null)
        {
            mPlane = UIHelper.GetPlane(mTran);
        }
        imgCom = GetComponent<Image>();
    }

    void Start()
    {
        Init();
    }

    public void RevertPosition()
    {
    }

    /// <summary>
    /// 计算出当前的点在Plane上的三维位置
    /// </summary>
    /// <param name="eventData"></param>
    /// <returns></returns>
    protected virtual Vector3 GetPosition(PointerEventData eventData)
    {
        // Projects the pointer onto mPlane and rounds it to the Graphic2DHelper.Snap grid with
        // Corner.GetRoundVector2D.
        return Corner.GetRoundVector2D(UIHelper.GetPointInRectTransform(eventData, mPlane), Graphic2DHelper.Snap);
    }

    #region IHandlerBase implementation
    public virtual void OnPointerEnter(PointerEventData eventData)
    {
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// IDragHandler implementation
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public virtual void OnEndDrag(PointerEventData eventData)
    {
        if (NotDrag)
        {
            return;
        }
        DrawerMgr.Instance.isDragOnGrid = true;//为了防止用户点击shitf
        currInputPos = GetPosition(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (NotDrag)
        {
            return;
        }
        currInputPos = GetPosition(eventData);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        if (NotDrag)
        {
            return;
        }
        DrawerMgr.Instance.isDragOnGrid = false;
    }
    #endregion

    /// <summary>
    /// True in every draw mode other than Drag, which turns all three drag callbacks into no-ops.
    /// Subclasses may override it.
    /// </summary>
    public virtual bool NotDrag
    {
        get
        {
            return DrawerMgr.drawMode != DrawMode.Drag;
        }
    }
}
