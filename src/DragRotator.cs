/*
 * A RawImage thumbnail of a goods item on the 2D plan that can be pressed, dragged and
 * double-clicked, and that keeps its place on a wall as a ratio between two corners. Pointer down
 * selects the goods and records the grab offset, dragging moves the anchored position on a plane
 * taken from the RectTransform, and end of drag raises an event for wall goods or hands holes to
 * DrawerMgr. SetCorners and UpdateRatioAtPosition store the ratio, and UpdateTransform0 later
 * rebuilds position and angle from it, or raises a delete when a corner is gone. SetDrag3d links
 * the 3D counterpart and frees its rigidbody, and SetDrag3dNull freezes it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dest.Math;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RawImage))]
public class DragRotator : DoubleClickMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Plane mPlane;
    private Vector3 pointerOffset;
    private RectTransform mTran;
    private RawImage img;
    /// <summary>
    /// Fraction along the c1 to c2 segment, written by UpdateRatioAtPosition and read back by
    /// UpdateTransform0.
    /// </summary>
    [HideInInspector] public float ratioPosition;
    /// <summary>
    /// UpdateSize scales this by Graphic2DHelper.Ratio, and a value of zero leaves that dimension
    /// untouched.
    /// </summary>
    [HideInInspector] public float theWidth;
    [HideInInspector] public float theHeight;
    [HideInInspector] public float resourceHeight;
    [HideInInspector] public float initHeight;
    [HideInInspector] public float topHeight = 2.1F;
    [HideInInspector] public int wallId = -1;
    /// <summary>
    /// The corners are compared by reference in SetCorners and looked up by reference in
    /// ApartmentMgr's CornerList.
    /// </summary>
    [HideInInspector] public Corner c1;
    [HideInInspector] public Corner c2;
    [HideInInspector] public ParallelCommand parallelCmd;

    /// <summary>
    /// 保证3d的物体也有2d的物体特性
    /// </summary>
    private DragRotator3D refDrag3D;

    private PlaceType attachType = PlaceType.Floor;

    private Goods refGood;

    private Vector3 orignAngle;

    private Outline outLine;

    private Vector3 orignPosition;

    public Wall2D onTheWall;

    private static bool isDebuged = false;

    void Start()
    {
        Init();
        InitOutLine();
    }

    public PlaceType AttachType
    {
        get { return this.attachType; }
        set
        {
            attachType = value;
        }
    }

    /// <summary>
    /// 是否洞口
    /// </summary>
    public bool IsHole
    {
        get
        {
            if (refGood == null)
            {
                return false;
            }
            return ResUtil.IsHole(refGood.data.place);
        }
    }

    /// <summary>
    /// Adds the Outline component only once; it stays disabled until a pointer press and is hidden
    /// again on release.
    /// </summary>
    private void InitOutLine()
    {
        if (outLine == null)
        {
            outLine = gameObject.AddComponent<Outline>();
        }

        Color bgColor = Color.blue;
        bgColor.a = 0.3F;
        outLine.effectColor = bgColor;
        outLine.effectDistance = Vector2.one * 2F;
        outLine.enabled = false;
    }

    void Init()
    {
        img = GetComponent<RawImage>();
        mTran = transform as RectTransform;
        mPlane = UIHelper.GetPlane(mTran);
    }

    public RectTransform RectTran
    {
        // Calls Init lazily, so this works even before Start has run.
        get
        {
            if (mTran == null)
            {
                Init();
            }
            return mTran;
        }
    }

    public Goods RefGoods
    {
        get
        {
            return refGood;
        }
    }

    void OnDestroy()
    {
        mTran = null;

        c1 = null;
        c2 = null;
        refDrag3D = null;
        refGood = null;
    }

    public void SetDrag3d(Goods good)
    {
        // refGood is assigned even when good is null, and refDrag3D keeps its previous value when
        // GoGoods is null.
        refGood = good;
        if (good == null)
        {
            Debug.Log("SetDrag3d good is null");
            return;
        }
        if (good.GoGoods != null)
        {
            refDrag3D = good.GoGoods.GetComponent<DragRotator3D>();
        }

        if (refDrag3D != null)
        {
            refDrag3D.FreeRigidbody();
        }
    }

    /// <summary>
    /// Freezes the linked 3D rigidbody, which SetDrag3d had freed, and drops the goods link.
    /// </summary>
    void SetDrag3dNull()
    {
        if (refDrag3D != null)
        {
            refDrag3D.FreezeRigidBody();
        }
        refGood = null;
    }


    public void UpdateSize()
    {
        if (mTran == null)
        {
            mTran = transform as RectTransform;
        }
        if (theWidth != 0)
        {
            // Rounded to whole pixels; for example, a width of 0.9 with a Ratio of 100 gives 90.
            UIHelper.SetUIWidth(mTran, Mathf.RoundToInt(theWidth * Graphic2DHelper.Ratio));
        }
        if (theHeight != 0)
        {
            UIHelper.SetUIHeight(mTran, Mathf.RoundToInt(theHeight * Graphic2DHelper.Ratio));
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        outLine.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        UIHelper.SetLastGameObjectSelected(DrawerMgr.Instance.FindGoodsBy(this));
        if (refGood != null)
        {
            // Common and pillar items keep the grab point under the cursor, while other items use
            // a zero offset so their anchor sits on the pointer. With no goods linked, the
            // previous offset is kept.
            if (ResUtil.IsCommon(RefGoods.data.place) || ResUtil.IsPillar(RefGoods.data.place))
            {
                pointerOffset = UIHelper.GetPointInRectTransform(eventData, mPlane) - mTran.anchoredPosition3D;
            }
            else
            {
                pointerOffset = Vector3.zero;
            }
        }
        outLine.enabled = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The angle saved here is restored by UpdateTransform when needReset is set and no wall is
        // found.
        orignAngle = transform.localEulerAngles;
        orignPosition = transform.position;
        DrawerMgr.Instance.FindGoodsBy(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 ccd = UIHelper.GetPointInRectTransform(eventData, mPlane);
        // A point equal to Vector3.one is skipped, leaving the thumbnail where it was.
        if (ccd != Vector3.one)
        {
            mTran.anchoredPosition = ccd - pointerOffset;
            // Called with its defaults, so no wall snapping or reset happens while dragging.
            UpdateTransformL(eventData.pressEventCamera);
        }
    }

    /// <summary>
    /// 实现IEndDrapHandler 在这里处理3D同步数据
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (refGood == null)
        {
            Debug.Log("OnEndDrag refGood is null");
            return;
        }
        // Wall-attached goods only raise GOODS_THUMB_MOVED; holes go to DrawerMgr; other items get
        // no further handling here.
        if (refGood.attachmentType == PlaceType.Wall)
        {
            AssignSys.Invoke<Goods>(EventEnum.GOODS_THUMB_MOVED, refGood);//门重新拖拽,项目中的数据初始化
            return;
        }
        Debug.Log("OnEndDrag refGood is on end drag....");
        if (refGood.IsHole())
        {
            DrawerMgr.Instance.OnWinDoorHoleDrag(eventData, refGood, refGood.data);
        }
    }

    /// <summary>
    /// 固定住位置
    /// 同时设置目标的相机
    /// </summary>
    /// <param name="eventData"></param>
    IEnumerator CheckPositionAndStoreCommand(PointerEventData eventData, bool dragEnded = false)
    {
        // Waits 0.05 s, copies the 3D object's world position into the thumb data, snaps and
        // resets via UpdateTransformL, then places the 3D object from the canvas anchored
        // position. Update3DStatus runs only for a hole whose drag has ended.
        yield return new WaitForSeconds(0.05F);
        if (refGood.GoGoods != null)
        {
            refGood.UpdateThumbPosition(refGood.GoGoods.transform.position);//传到数据 如果门默认方向为右侧是一样的
        }
        UpdateTransformL(eventData.pressEventCamera, true, true);
        refGood.GoGoods.transform.localPosition = (this.transform as RectTransform).anchoredPosition3D.ToVector3DByCanvas2D();
        if (refGood.IsHole() & dragEnded)
        {
            X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.Update3DStatus();
        }
    }

    void ClearCommands()
    {
        parallelCmd = null;
        SetDrag3dNull();
    }


    public static void SetCorners(DragRotator dr, Wall2D wall2d)
    {
        SetCorners(dr, wall2d.mWall);
    }

    public static void SetCorners(DragRotator dr, Wall wall)
    {
        // Returns early when both corner references are unchanged, so the stored ratio is not
        // recomputed from a possibly moved position.
        if (dr.c1 == wall.C1 && dr.c2 == wall.C2)
        {
            return;
        }
        if (!isDebuged)
        {
            isDebuged = true;
        }
        dr.c1 = wall.C1;
        dr.c2 = wall.C2;
        dr.UpdateRatioAtPosition();//设置后立即计算与C1C2的相对比例
    }

    /// <summary>
    /// dr每次所代表的
    /// </summary>
    /// <param name="wall2d"></param>
    /// <param name="dr"></param>
    public static void ResetC1C2IfNeed(Wall2D wall2d, DragRotator dr)
    {
        // SetCorners is always reached when either corner is unset, and also when either differs
        // from the wall's corners.
        if (dr.c1 != null && dr.c2 != null)
        {
            if (dr.c1 != wall2d.mWall.C1 || dr.c2 != wall2d.mWall.C2)
            {
                SetCorners(dr, wall2d);
            }
        }
        else
        {
            SetCorners(dr, wall2d);
        }
    }

    public void UpdateTransform(Camera pressEventCamera, Transform target = null, bool needReset = false, bool needSnapToWallLine = true)
    {
        Transform hitTran = target;

        // With no target given, the wall is taken from DrawerMgr.LookWall2D.
        if (target == null)
        {
            hitTran = DrawerMgr.Instance.LookWall2D();
        }

        if (hitTran != null)
        {
            // When a wall is found but needSnapToWallLine is false, nothing changes.
            if (needSnapToWallLine)
            {
                Wall2D wall2d = hitTran.GetComponent<Wall2D>();
                Debug.Log("get wall2d  ..name...." + wall2d.gameObject.name);
                ResetC1C2IfNeed(wall2d, this);
                UpdateRatioAtPosition();
                // Goods flagged as reversed are toggled through ChangeReverseStatus after the
                // ratio is updated.
                if (refGood != null && refGood.isRerverse)//修改坐标系
                {
                    refGood.ChangeReverseStatus();
                }
            }
        }
        else
        {
            //返回到摆放状态
            if (needReset)
            {
                transform.localEulerAngles = orignAngle;
                // Restores the pre-drag angle, then pushes the canvas position and the thumbnail
                // rotation to the 3D goods.
                refGood.Update3DGoodsByCanvasPosition((this.transform as RectTransform).anchoredPosition);
                refGood.Update3DGoodsRotationFromThumb();
            }
        }
    }

    void UpdateTransformL(Camera pressEventCamera, bool needReset = false, bool needSnapToWallLine = false)
    {
        // Acts only when AttachType, cast to int, is classed as a hole by ResUtil.
        if (ResUtil.IsHole((int)AttachType))
        {
            UpdateTransform(pressEventCamera, null, needReset, needSnapToWallLine);
        }
    }

    public void UpdateRatioAtPosition()
    {
        Segment2 seg = new Segment2(c1.ToVector2D(), c2.ToVector2D());
        // c1 and c2 must be set. The (1024, 768) offset moves the world position into corner
        // coordinates, and UpdateTransform0 subtracts the same offset; for example, world (10,
        // -20) is measured as (1034, 748).
        ratioPosition = seg.GetRatioAt(transform.position + new Vector3(1024f, 768f, 0));
    }

    public void UpdateTransform0()
    {
        List<Corner> corners = ApartmentMgr.Instance.CornerList;
        // If either corner is no longer in the apartment's corner list, the goods is deleted
        // through the GOODS_DELETE event instead.
        if (corners.Contains(c1) && corners.Contains(c2))
        {
            Segment2 b = new Segment2(c1.ToVector2D(), c2.ToVector2D());
            UIHelper.SetEulerAngles(transform, b.P0, b.P1);
            Vector2 v2 = b.GetPointAt(ratioPosition);
            // A NaN x leaves the position unchanged while the rotation is still applied.
            if (!float.IsNaN(v2.x))
            {
                transform.position = v2 - new Vector2(1024f, 768f);
            }
        }
        else
        {
            Goods good = DrawerMgr.Instance.FindGoodsBy(this);
            if (good != null)
            {
                AssignSys.Invoke<Goods>(EventEnum.GOODS_DELETE, good);
            }
        }
    }

    public override void DoubleClick()
    {
        base.DoubleClick();
        AssignSys.Invoke<RawImage>(EventEnum.GOODS_THUMB_DOUBLECLICK, this.img);
    }

    public override void SingleClick()
    {
        base.SingleClick();
    }

    public Vector2 GetPos()
    {
        // Divides by the grid step; for example, an anchored position of (200, 100) with Snap 20
        // gives (10, 5).
        return transform.GetComponent<RawImage>().rectTransform.anchoredPosition / Graphic2DHelper.Snap;
    }
}
