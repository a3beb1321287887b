/*
 * Keeps one placed furnishing in step across three views: its data model (model_goods), a 2D thumb
 * (DragRotator) on the floor-plan canvas, and its 3D GameObject. Assigning GoGoods or Thumb
 * recomputes the thumb pivot from the 3D bounds. The scaleX/Y/Z fields and isMirror feed both
 * Update2DScale and Update3DGoodsScale, and rotation passes between the thumb's z angle and the
 * object's y angle with the sign flipped. Update3DGoodsByWorldPosition chooses a height offset or
 * a snapping rule from the data's place type, using physics raycasts. ToPlaceCfg flattens a good
 * into the opt-in JSON records declared first, ResUtil classifies integer place codes, and the
 * static SelectGoodsPlaceType holds the place type read by the static helpers.
 */
using UnityEngine;
using Newtonsoft.Json;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Opt-in serialization, so only the two [JsonProperty] fields are read or written.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class RoomNameClass
{
    [JsonProperty]
    public string roomKey;
    [JsonProperty]
    public string roomName;
}

#region modelConfig

/// <summary>
/// JSON record of one placed good, filled by Goods.ToPlaceCfg; height and width hold the float
/// fields' ToString text.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class GoodsPlaceCfg
{
    /// <summary>
    /// 家具Id
    /// </summary>
    [JsonProperty]
    public int goodsId;

    /// <summary>
    /// 3d世界位置
    /// </summary>
    [JsonProperty]
    public Vector3 position;

    /// <summary>
    /// xyz Euler角度
    /// </summary>
    [JsonProperty]
    public Vector3 rotation;

    /// <summary>
    /// 高度
    /// </summary>
    [JsonProperty]
    public string height;

    /// <summary>
    /// 宽度
    /// </summary>
    [JsonProperty]
    public string width;

    /// <summary>
    /// Copied from Thumb.wallId when the good has a thumb; otherwise it keeps the int default of 0.
    /// </summary>
    [JsonProperty]
    public int wallId;

    /// <summary>
    /// 房间信息
    /// </summary>
    [JsonProperty]
    public RoomNameClass roomInfo;
}
#endregion
/// <summary>
/// A plain object rather than a component: it holds references to a thumb and a 3D object, and most
/// members read them, so those (and data) should be assigned before positioning, scaling or saving.
/// </summary>
public class Goods
{
    /// <summary>
    /// Shared by every good: each blanket thumb sent to the front of its siblings adds one, and
    /// floor thumbs use the count as their sibling index so they sit just after the blankets.
    /// </summary>
    public static int BlanketNumber;

    public string uuid = "";
    /// <summary>
    /// Depth in meters; Update2DScale uses scaleZ * depth as the thumb's theHeight, and pillars set
    /// it to 0.3.
    /// </summary>
    public float depth = 0.13f;
    public float topHeight = 2.1f;
    public int wallId = -1;
    /// <summary>
    /// scaleX multiplies width for the thumb and gives the 3D localScale.x; the mirror sign is
    /// applied separately from isMirror.
    /// </summary>
    public float scaleX = 1;//草稿箱会需要保存这个值，所以不会从物体中读
    public float scaleY = 1;//草稿箱会需要保存这个值，所以不会从物体中读
    public float scaleZ = 1;//草稿箱会需要保存这个值，所以不会从物体中读
    /// <summary>
    /// Drives IsHole, layering and thumb offsets; it is set from SelectGoodsPlaceType by
    /// CalcAttachmentType and is separate from data.place, which IsWin, IsDoor and the other place
    /// checks read.
    /// </summary>
    public PlaceType attachmentType = PlaceType.Floor;
    /// <summary>
    /// Last world position after snapping and offsets, written by Update3DGoodsByWorldPosition and
    /// read by the adsorption methods and ToPlaceCfg.
    /// </summary>
    public Vector3 pos3d = Vector3.zero;

    public Goods()
    {
        // A new id (millisecond timestamp and a counter), so two goods never share it.
        uuid = UTool.NewId.ToString();
    }
        /// <summary>
        /// The checks short-circuit left to right, so Thumb.gameObject is only read once Thumb is
        /// known to be non-null.
        /// </summary>
        public bool IsValid
    {
        get { return !isDeleted && this != null && Thumb != null && Thumb.gameObject != null; }
    }

    /// <summary>
    /// Returns a constant 0 for every good.
    /// </summary>
    public int DetailsId
    {
        get { return 0; }
    }

    /// <summary>
    /// 公开存储数据模型，只是读取
    /// </summary>
    public model_goods data;
    /// <summary>
    /// 与家具图显示同步的缩略图
    /// </summary>
    DragRotator thumb;
    /// <summary>
    /// 转身指针
    /// </summary>
    DragRotator3D dragRotator;
    /// <summary>
    /// 宽度value
    /// </summary>
    public float width = 0f;
    /// <summary>
    /// 高度value
    /// </summary>
    public float height = 0f;
    /// <summary>
    /// 窗放置高度value
    /// </summary>
    public float initHeight = 0f;
    /// <summary>
    /// 镜像物体时用改变0/1，不能用在商品编辑中
    /// </summary>
    public bool isMirror = false;
    /// <summary>
    /// 位置是否反向，不能用在商品编辑中
    /// </summary>
    public bool isRerverse = false;

    /// <summary>
    /// 在3d世界中的对象
    /// </summary>
    GameObject m3dGo;
    /// <summary>
    /// Both this setter and GoGoods call UpdateThumbPivot, and the pivot only changes once both are
    /// set, so they can be assigned in either order.
    /// </summary>
    public DragRotator Thumb
    {
        get { return thumb; }
        set
        {
            thumb = value;
            UpdateThumbPivot();
        }
    }
    /// <summary>
    /// Looks the component up on each access and gives null when there is no 3D object or it lacks
    /// a DragRotator3D.
    /// </summary>
    public DragRotator3D DragRotator
    {
        get
        {
            if (m3dGo && m3dGo.GetComponent<DragRotator3D>())
            {
                return m3dGo.GetComponent<DragRotator3D>();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Scans g and all its descendants; for each transform whose name contains "ani" or "Ani"
    /// (case-sensitive), it gives the first BoxCollider found there a click handler plus a
    /// "ResAniClick" prefab instance at that collider's origin. Every call adds these afresh.
    /// </summary>
    public void SetObjectAnimation(GameObject g)
    {
        foreach (var t in g.GetComponentsInChildren<Transform>())
        {
            if (t.name.Contains("ani") || t.name.Contains("Ani"))
            {
                BoxCollider boxC = t.gameObject.GetComponentInChildren<BoxCollider>();
                if (boxC != null)
                {
                    Click_ResourceAnimation cra = boxC.gameObject.AddComponent<Click_ResourceAnimation>();
                    cra.Init(t.gameObject);
                    // The prefab is loaded from a Resources folder by name and parented to the
                    // collider's object, then reset to unit scale and zero offset so it sits on
                    // that object.
                    GameObject clickAni = GameObject.Instantiate(Resources.Load<GameObject>("ResAniClick"));
                    clickAni.transform.SetParent(boxC.gameObject.transform);
                    clickAni.transform.localScale = Vector3.one;
                    clickAni.transform.localPosition = Vector3.zero;
                }
            }
        }
        // The layer is set after the loop, once the child objects have been added.
        CGTools.SetLayer(g, "3DObject_Furniture");
    }
    /// <summary>
    /// The setter hands the new object to SetObjectAnimation, which reads its children, so an
    /// object is expected here.
    /// </summary>
    public GameObject GoGoods
    {
        get { return m3dGo; }
        set
        {
            m3dGo = value;
            UpdateThumbPivot();
            SetObjectAnimation(m3dGo);
        }
    }

    /// <summary>
    /// Marks the good as removed; IsValid reports false from then on.
    /// </summary>
    public bool isDeleted = false;
    /// <summary>
    /// Set by SetAdsorptionWall to the wall the good was last aligned with.
    /// </summary>
    public Wall2D onTheWall;
    #region 基本数据更新
    /// <summary>
    /// 保存数据模型
    /// </summary>
    /// <param name="_da"></param>
    public void SetData(model_goods _da)
    {
        // Width and height are reset to 1.3 and 2 whatever the model holds; Update2DSize copies
        // the model's sizes to the thumb but not into these fields.
        data = _da;
        width = 1.3f;
        height = 2;
    }
    /// <summary>
    /// 转向变化i(应该不是所有的)
    /// </summary>
    public void ChangeReverseStatus()
    {
        // Turns the thumb 180° in the canvas plane, then pushes the result to the 3D object as y =
        // -z; e.g. a thumb at z 30 becomes 210 before ClampAngle.
        if (Thumb == null) return;

        Vector3 angle = Thumb.transform.localEulerAngles;
        angle.z += 180;
        angle.z = CGTools.ClampAngle(angle.z);
        Thumb.transform.localEulerAngles = angle;

        Update3DGoodsRotationFromThumb();
    }
    #endregion

    #region 更新到 Uinty物体 
    /// <summary>
    /// 保存到墙面上
    /// </summary>
    /// <param name="w2d"></param>
    public void SetAdsorptionWall(Wall2D w2d)
    {
        if (w2d == null)
        {
            return;
        }
        onTheWall = w2d;
        // Angle of the wall line from end point to start point; e.g. start (0,0), end (2,0) gives
        // dir (-2,0) and a y rotation of 180°. GoGoods must be set.
        Vector2 dir = w2d.startPoint - w2d.endPoint;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        GoGoods.transform.localEulerAngles = Vector3.up * angle;
    }
    /// <summary>
    /// 刷新更新状态数据到Thumb和3D物体上
    /// </summary>
    public void RefreshStatus()
    {
        // Order matters: Update2DSize writes the thumb's theWidth/theHeight from the model, then
        // Update2DScale overwrites them from scale, width and depth, so the scaled values win.
        Update2DSize();
        Update2DScale();
    }

    /// <summary>
    /// 根据缩略图 的宽高来更新数据
    /// </summary>
    public void Update2DSize()
    {
        Debug.Log("===== update 2d size...." + width);
        if (data != null && Thumb != null)
        {
            // Model sizes go to the thumb as they are, while resourceHeight is divided by 1000,
            // e.g. a height of 2400 becomes 2.4.
            Thumb.theWidth = data.width;
            Thumb.theHeight = data.height;
            Thumb.resourceHeight = data.height / 1000.0f;
            Thumb.initHeight = GetPlaceHeight();
            // IsCommon means data.place > 0, so only goods with a place code of zero or below get
            // their thumb width reset here.
            if (!IsCommon)
            {
                SetThumbWidth();
            }
        }
    }

    internal void Update3DGoodsSize()
    {
        // Doors, windows and wall openings (by attachmentType) only stretch along x; every other
        // good gets the full scale with the mirror sign.
        if (IsHole())
        {
            Set3DGoodsScale(scaleX);
        }
        else
        {
            Update3DGoodsScale();
        }
    }

    /// <summary>
    /// 柱子添加默认宽高
    /// </summary>
    public void SetThumbWidth()
    {
        // Pillars get a fixed 3 m height and a 0.3 m square footprint before the thumb width is
        // set.
        if (IsPillar)
        {
            height = 3;
            width = 0.3f;
            depth = 0.3f;
            Thumb.theWidth = Thumb.theHeight = 0.3f;
        }
        SetThumbPicScaleX(scaleX);
    }

    public void SetThumbPicScaleX(float scale)
    {
        // The width comes from the scaleX field times width; the UI width in pixels is that
        // product times Graphic2DHelper.Ratio, rounded. With scaleX 1, width 1.3 and a Ratio of
        // 100 it would be 130 px.
        Thumb.theWidth = scaleX * width;
        UIHelper.SetUIWidth(Thumb.transform as RectTransform, Mathf.RoundToInt(Thumb.theWidth * Graphic2DHelper.Ratio));
    }
    public void Set3DGoodsScale(float value)
    {
        if (GoGoods == null)
        {
            return;
        }
        // A zero value returns early and leaves the current scale in place.
        if (value == 0)
        {
            return;
        }

        Vector3 scale = Vector3.one;

        // Only holes are changed; their y and z scale return to 1 and x takes the value, while any
        // other good is left untouched.
        if (IsHole())
        {
            scale.x = value;
        }
        if (IsHole())
        {
            GoGoods.transform.localScale = scale;
        }
    }

    /// <summary>
    /// 更新物体2d层级,主要是用在单件编辑中
    /// </summary>
    public void Update2DTransformLayer()
    {
        // Sibling order sets drawing order on the canvas: blankets go to the back, floor goods
        // just after the blankets, and everything else to the front.
        if (Thumb == null) return;

        if (attachmentType == PlaceType.Blanket)
        {
            Thumb.transform.SetAsFirstSibling();
            BlanketNumber++;
        }
        else
        {
            if (attachmentType == PlaceType.Floor)
            {
                Thumb.transform.SetSiblingIndex(BlanketNumber);
            }
            else
            {
                Thumb.transform.SetAsLastSibling();
            }
        }
    }
    /// <summary>
    /// 商品镜像
    /// </summary>
    public void SetMirror()
    {
        // Only goods with data.place > 0 are mirrored. Both the 3D x scale and the thumb x scale
        // change sign, and isMirror follows the 3D sign, so calling twice restores the original.
        // m3dGo and thumb must be set.
        if (IsCommon)
        {
            Vector3 scale = m3dGo.transform.localScale;
            scale.x *= -1;
            m3dGo.transform.localScale = scale;
            isMirror = scale.x < 0;
            scale = thumb.transform.localScale;
            scale.x *= -1;
            thumb.transform.localScale = scale;
        }
    }

    /// <summary>
    /// 每个需要调整尺寸的物体3d都添加主题的resource组件，然后调用这个start
    /// </summary>
    internal void Update2DScale()
    {
        // The thumb's width carries the mirror sign; e.g. scaleX 1.5, width 1.3, mirrored gives
        // theWidth -1.95.
        int mirror = isMirror ? -1 : 1;
        if (Thumb == null)
        {
            return;
        }
        Thumb.theWidth = scaleX * width * mirror;
        Thumb.theHeight = scaleZ * depth;
        // Holes resize their thumb rect through UpdateSize; other goods keep their rect and are
        // scaled instead, with the thumb's y taking scaleZ because canvas y stands for world z.
        if (IsHole())
        {
            Thumb.UpdateSize();
        }
        else
        {
            Vector3 s = Thumb.transform.localScale;
            s.x = scaleX * mirror;
            s.y = scaleZ;
            Thumb.transform.localScale = s;
        }
    }
    /// <summary>
    /// 窗/门      不需要镜像以为有组件旋转处理了180度.其他物体需要镜像
    /// </summary>
    public void Update3DGoodsScale()
    {
        if (GoGoods != null)
        {
            int mirror = isMirror ? -1 : 1;
            // The mirror sign only reaches the x axis, matching the thumb's sign in Update2DScale.
            Vector3 scale = new Vector3(scaleX * mirror, scaleY, scaleZ);
            GoGoods.transform.localScale = scale;
        }
    }

    /// <summary>
    /// 角度同步， 一般 thumb表示 面对我们的，o3d代表 顶对我们的。 z тo -y ;x to z ,y to -x
    /// </summary>
    public void Update3DGoodsRotationFromThumb()
    {
        // Reads Thumb.transform, so a thumb must be set.
        Update3DGoodsRotationFromThumb(Thumb.transform.localEulerAngles);
    }

    /// <summary>
    /// 角度同步， 一般 thumb表示 面对我们的，o3d代表 顶对我们的。 z тo -y ;x to z ,y to -x
    /// </summary>
    /// <param name="rotation"></param>
    public void Update3DGoodsRotationFromThumb(Vector3 rotation)
    {
        if (GoGoods == null) return;

        // Only the 3D y angle is replaced; x and z are kept. A thumb at z 90 gives the object y
        // -90.
        Vector3 go3dAngle = GoGoods.transform.localEulerAngles;
        go3dAngle.y = -rotation.z;
        GoGoods.transform.localEulerAngles = go3dAngle;
    }
    /// <summary>
    /// 角度同步， 一般 thumb表示 面对我们的，o3d代表 顶对我们的。 z ꙳ -y ;x to z ,y to -x
    /// </summary>
    /// <param name="rotation"></param>
    public void UpdateThumbRotationFrom3DGoods(Vector3 rotation)
    {
        if (Thumb == null) return;
        // The reverse mapping: the thumb's z angle becomes the negated 3D y, e.g. 270 gives -270,
        // the same heading as 90.
        Vector3 thumbVec = Thumb.transform.localEulerAngles;
        thumbVec.z = -rotation.y;
        Thumb.transform.localEulerAngles = thumbVec;
    }

    /// <summary>
    ///  找到距离最近的碰撞点坐标
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="direct"></param>
    /// <param name="distance"></param>
    /// <returns></returns>
    private Vector3 FindClosetHitPos(Vector3 origin, Vector3 direct, float distance = 5f)
    {
       // Casts along direct from origin on the roof layer and keeps the highest hit point,
       // skipping this good's own object. The start has y 0, so hits at or below 0 are never
       // taken; with no hits at all, x and z stay from origin and y becomes the wall height.
       RaycastHit[] hits = Physics.RaycastAll(origin, direct, distance, X_SingletonMonoBehaviour<PublicManager>.Instance.Layer_Roof);
        Vector3 hitPos = origin;
        hitPos.y = 0;
        if (hits.Length != 0)
        {
            foreach (var hit in hits)
            {
                if (hit.collider == null) continue;
                if (hit.collider.gameObject == m3dGo.gameObject) continue;
                if (hitPos.y < hit.point.y)
                {
                    hitPos = hit.point;
                }
            }
        }
        else
        {
            hitPos.y = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.wallExtrudeOffset.y; //墙体高度
        }
        return hitPos;
    }
    private Vector3 FindPositionDown(Vector3 theUp)
    {
        // Casts straight down 5 m on every layer and keeps the highest hit that is neither tagged
        // "gizmo" nor this good's object; y -1000 is returned when nothing qualifies. With a desk
        // top at 0.75 and a floor at 0 below, the result has y 0.75.
        RaycastHit[] hits = Physics.RaycastAll(theUp, -Vector3.up, 5f);
        Vector3 p = new Vector3(theUp.x, -1000, theUp.z);
        if (hits.Length != 0)
        {
            foreach (var hit in hits)
            {
                if (hit.collider == null)
                    continue;
                if (hit.collider.gameObject.tag == "gizmo")
                    continue;
                if (hit.collider.gameObject == m3dGo)
                    continue;
                if (p.y < hit.point.y)
                {
                    p = hit.point;
                }
            }
        }
        return p;
    }
    public IEnumerator UpdateDeskTop3DGoodsPosition(float delay)
    {
        // Waits delay seconds, then drops a desktop good from 2 m straight down onto the highest
        // surface below it; with no such surface its y becomes -1000.
        yield return new WaitForSeconds(delay);
        //桌面物体定位到桌面上
        if (attachmentType == PlaceType.Desktop && GoGoods != null)
        {
            Vector3 worldPosition = GoGoods.transform.position;
            worldPosition.y = 2;
            Vector3 newLocal = FindPositionDown(worldPosition);
            GoGoods.transform.position = newLocal;
        }
    }

    /// <summary>
    /// 获取物品放置高度,单位米
    /// </summary>
    /// <returns></returns>
    public float GetPlaceHeight()
    {
        // place_height is text in thousandths of a meter, e.g. "900" gives 0.9. float.Parse uses
        // the current culture and throws on text that is not a number.
        if (data == null || !GameObjectEx.IsValid(data.place_height))
        {
            return 0;
        }
        return float.Parse(data.place_height) / 1000.0f;

    }

    public void AutoAdsorption()
    {
        // Only goods with adsorption on and a desktop, floor or blanket place take part.
        if (!data.adsorption)
        {
            return;
        }
        if (data.place == (int)PlaceType.Desktop || data.place == (int)PlaceType.Floor || data.place == (int)PlaceType.Blanket)
        {
            float adsorptionRayDistance = 20;
            // Rays start 3 cm above pos3d and go 20 m along ±x and ±z; each hit is stored with the
            // ray direction, not the surface normal.
            Vector3 pos = pos3d + 0.03f * Vector3.up;
            List<Vector3> hitPosList = new List<Vector3>();
            List<Vector3> normalList = new List<Vector3>();
            RaycastHit hitTmp;
            int layerMask = (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskFloor3d | (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskWall3d | X_SingletonMonoBehaviour<PublicManager>.Instance.Layer_Default | (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskWall3d;

            if (Physics.Raycast(pos, -Vector3.forward, out hitTmp, adsorptionRayDistance, layerMask))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(-Vector3.forward);
            }
            if (Physics.Raycast(pos, Vector3.forward, out hitTmp, adsorptionRayDistance, layerMask))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(Vector3.forward);
            }
            if (Physics.Raycast(pos, Vector3.right, out hitTmp, adsorptionRayDistance, layerMask))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(Vector3.right);
            }
            if (Physics.Raycast(pos, -Vector3.right, out hitTmp, adsorptionRayDistance, layerMask))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(-Vector3.right);
            }
            int hitIndex = 0;
            float diff = float.MaxValue;
            if (hitPosList.Count == 0) return;
            // The hit nearest to the object in the horizontal plane wins; because of <= a tie goes
            // to the ray cast later.
            for (int i = 0; i < hitPosList.Count; i++)
            {
                Vector3 fromHit = GoGoods.transform.position - hitPosList[i];
                float distance = new Vector3(fromHit.x, 0, fromHit.z).magnitude;
                if (distance <= diff)
                {
                    hitIndex = i;
                    diff = distance;
                }
            }

            Vector3 closePoint = Vector3.one * 1000;
            //find closest point, distinguish direction
            closePoint = GoGoods.transform.GetComponent<BoxCollider>().ClosestPointOnBounds(hitPosList[hitIndex]);
            // The good's BoxCollider bounds must come within 0.3 m of the chosen hit, otherwise
            // nothing moves; the object needs a BoxCollider for this step.
            if ((hitPosList[hitIndex] - closePoint).magnitude > 0.3f)
            {
                return;
            }
            CorrectionDirection(hitPosList[hitIndex], normalList[hitIndex]);
            X_SingletonMonoBehaviour<TransfromMgr>.Instance.RefreshRotateFloag();
        }

    }

    /// <summary>
    /// dir is the direction of the ray that hit. The good is turned to face back along it and its
    /// center is set half the collider size away from the hit; e.g. a hit at x -3 on a ray toward
    /// -x with box size x 0.8 gives x -2.6 and a y rotation of 90. data is read for the default
    /// size and GoGoods needs a parent.
    /// </summary>
    public void CorrectionDirection(Vector3 hitpos, Vector3 dir)
    {
        if (GoGoods == null)
        {
            return;
        }
        Vector3 resultPos = hitpos;
        Vector3 boxSize = new Vector3(data.length, data.height, data.width);
        if (GoGoods.GetComponent<BoxCollider>())
        {
            boxSize = GoGoods.GetComponent<BoxCollider>().size;
        }
        if (dir == Vector3.left)
        {
            GoGoods.transform.localEulerAngles = Vector3.up * 90;
            resultPos.x += boxSize.x * 0.5f;
        }
        else if (dir == Vector3.right)
        {
            GoGoods.transform.localEulerAngles = -Vector3.up * 90;
            resultPos.x -= boxSize.x * 0.5f;
        }
        else if (dir == Vector3.forward)
        {
            GoGoods.transform.localEulerAngles = Vector3.up * 180;
            resultPos.z -= boxSize.z * 0.5f;
        }
        else if (dir == Vector3.back)
        {
            GoGoods.transform.localEulerAngles = Vector3.zero;
            resultPos.z += boxSize.z * 0.5f;
        }
        // The selection root (TransfromMgr) carries the goods to the corrected point; for a
        // direction other than the four axes no rotation is applied and that point is the hit.
        if (GoGoods.transform.parent.GetComponent<TransfromMgr>())
        {
            GoGoods.transform.parent.localPosition = resultPos;
        }
        return;
    }

    /// <summary>
    /// Like AutoAdsorption, but the rays start 30 cm above pos3d, and the object jumps straight to
    /// the nearest hit point rather than being turned and offset.
    /// </summary>
    public void AutoCollision()
    {
        if (!data.adsorption)
        {
            return;
        }
        if (data.place == (int)PlaceType.Desktop || data.place == (int)PlaceType.Floor || data.place == (int)PlaceType.Blanket)
        {
            float adsorptionRayDistance = 20;
            Vector3 pos = pos3d + 0.3f * Vector3.up;
            List<Vector3> hitPosList = new List<Vector3>();
            List<Vector3> normalList = new List<Vector3>();
            RaycastHit hitTmp;
            int layerMask = X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskWall3d;

            if (Physics.Raycast(pos, -Vector3.forward, out hitTmp, adsorptionRayDistance))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(-Vector3.forward);
            }
            if (Physics.Raycast(pos, Vector3.forward, out hitTmp, adsorptionRayDistance))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(Vector3.forward);
            }
            if (Physics.Raycast(pos, Vector3.right, out hitTmp, adsorptionRayDistance))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(Vector3.right);
            }
            if (Physics.Raycast(pos, -Vector3.right, out hitTmp, adsorptionRayDistance))
            {
                hitPosList.Add(hitTmp.point);
                normalList.Add(-Vector3.right);
            }
            int hitIndex = 0;
            float diff = float.MaxValue;
            if (hitPosList.Count == 0) return;
            for (int i = 0; i < hitPosList.Count; i++)
            {
                Vector3 fromHit = GoGoods.transform.position - hitPosList[i];
                float distance = new Vector3(fromHit.x, 0, fromHit.z).magnitude;
                if (distance <= diff)
                {
                    hitIndex = i;
                    diff = distance;
                }
            }

            Vector3 closePoint = Vector3.one * 1000;
            //find closest point, distinguish direction
            closePoint = GoGoods.transform.GetComponent<BoxCollider>().ClosestPointOnBounds(hitPosList[hitIndex]);

            // The 0.8 m limit is a full 3D distance from the object's position, while the nearest
            // hit was picked by horizontal distance only.
            if ((Vector3.Distance(hitPosList[hitIndex], GoGoods.transform.position)) > 0.8f)
            {
                return;
            }
            GoGoods.transform.position = hitPosList[hitIndex];

        }
    }

    /// <summary>
    /// Stores pos as pos3d, adjusts it for the place type, moves the 3D object and returns the new
    /// angles, or StaticValues.NoAngleChanged when no wall snap rotated it.
    /// </summary>
    public Vector3 Update3DGoodsByWorldPosition(Vector3 pos)
    {
        pos3d = pos;
        Vector3 offset = Vector3.zero;
        RaycastHit hit;
        Vector3 angles = StaticValues.NoAngleChanged;
        Vector3 height = new Vector3(0, GetPlaceHeight(), 0);
        // Windows are raised by the place height read from data.place, before the switch.
        if (IsWin)
        { offset = height; }
        else
        {
            PlaceType onPlace = (PlaceType)data.place;
            switch (onPlace)
            {
                case PlaceType.Ceiling:
                    //悬空物体
                    offset = new Vector3(0, FindClosetHitPos(pos3d, Vector3.up).y, 0);

                    // The offset becomes the height of the highest roof hit minus the start
                    // height, so the final y equals that hit; e.g. pos y 0 and a hit at 2.8 give
                    // an offset of 2.8.
                    offset = new Vector3(0, offset.y - pos3d.y, 0);
                    break;
                case PlaceType.Blanket:
                case PlaceType.Floor:
                    offset = Vector3.zero;
                    break;
                case PlaceType.Desktop:
                    offset = Vector3.zero;
                    // Drops from 2 m above the given point onto the highest surface below it.
                    Vector3 up = pos3d + new Vector3(0, 2, 0);
                    pos3d = FindPositionDown(up);
                    break;
                case PlaceType.Wall:
                    offset = height;
                    if (GoGoods == null) break;

                    // Rays are cast at the place height, with the x and z of pos3d.
                    Vector3 downPos = new Vector3(pos3d.x, 0, pos3d.z) + offset;
                    List<Vector3> hitpos = new List<Vector3>();
                    List<Vector3> normals = new List<Vector3>();
                    List<Collider> colliders = new List<Collider>();

                    float rayLength = 20.0f;
                    LayerMask layerMask = X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskWall3d;
                    float wallOffset = 0.2f;
                    Transform goWorldTransf = GoGoods.transform;
                    // Each ray starts 0.2 m back from its direction along the object's own axes,
                    // so a wall that close behind the start point can still be hit.
                    Vector3 zAxialoffset = goWorldTransf.forward * wallOffset;
                    Vector3 xAxialoffset = goWorldTransf.right * wallOffset;

                    if (Physics.Raycast(downPos + zAxialoffset, -goWorldTransf.forward, out hit, rayLength, layerMask))
                    {
                        hitpos.Add(hit.point);
                        normals.Add(hit.normal);
                        colliders.Add(hit.collider);
                    }
                    if (Physics.Raycast(downPos - zAxialoffset, goWorldTransf.forward, out hit, rayLength, layerMask))
                    {
                        hitpos.Add(hit.point);

                        normals.Add(hit.normal);
                        colliders.Add(hit.collider);
                    }
                    if (Physics.Raycast(downPos - xAxialoffset, GoGoods.transform.right, out hit, rayLength, layerMask))
                    {
                        hitpos.Add(hit.point);
                        normals.Add(hit.normal);
                        colliders.Add(hit.collider);
                    }
                    if (Physics.Raycast(downPos + xAxialoffset, -GoGoods.transform.right, out hit, rayLength, layerMask))
                    {
                        hitpos.Add(hit.point);
                        normals.Add(hit.normal);
                        colliders.Add(hit.collider);
                    }
                    float distanceNear = 10000f;
                    int hitIndex = -1;
                    for (int i = 0; i < hitpos.Count; i++)
                    {
                        // Hits on this good's own object are skipped; the nearest of the other
                        // hits is used.
                        if (colliders[i] != null && colliders[i].gameObject == GoGoods.gameObject)
                        {
                            continue;
                        }else
                        {
                            float dis = Vector3.Distance(hitpos[i], downPos);
                            if(dis < distanceNear)
                            {
                                distanceNear = dis;
                                hitIndex = i;
                            }
                        }
                            
                    }
                    if (hitIndex > -1)
                    {
                    offset = Vector3.zero;
                    pos3d = hitpos[hitIndex];
                    Vector3 angle = GoGoods.transform.localEulerAngles;
                    // The y angle comes from the hit wall's normal, and the thumb is turned and
                    // moved to match.
                    angle.y = CGTools.AngleBetweenForward2Vector(normals[hitIndex]);
                    GoGoods.transform.localEulerAngles = angle;
                    angles = angle;
                    if (Thumb != null)
                    {
                        UpdateThumbRotationFrom3DGoods(angle);
                        UpdateThumbPosition(pos3d);
                    }
                }
                // With a wall hit the offset is zero and y goes back to the given height; without
                // one, y becomes the given height plus the place height.
                pos3d.y = pos.y;
                colliders.Clear();
                    break;
                default:
                    offset = Vector3.zero;
                    break;
            }
        }
        pos3d += offset;
        if (GoGoods != null)
        {
            this.GoGoods.transform.position = pos3d;
        }
        return angles;
    }

    /// <summary>
    /// Reads attachmentType, while IsWin, IsDoor and the other place checks below read data.place,
    /// so data must be set for those.
    /// </summary>
    public bool IsHole()
    {
        return ResUtil.IsHole((int)attachmentType);
    }

    public bool IsWin { get { return data.place == (int)PlaceType.Win; } }

    public bool IsDoor { get { return data.place == (int)PlaceType.Door; } }

    public bool IsWall { get { return data.place == (int)PlaceType.Wall; } }

    public bool IsPillar { get { return data.place == (int)PlaceType.Pillar; } }

    public bool IsWallOpen { get { return data.place == (int)PlaceType.WallOpen; } }

    /// <summary>
    /// True for any positive place code, unlike ResUtil.IsCommon, which lists four types.
    /// </summary>
    public bool IsCommon { get { return data.place > 0; } }

    /// <summary>
    /// Without a 3D object this returns before pos3d is touched, whereas UpdateGoodPos always runs
    /// the update.
    /// </summary>
    public void Update3DGoodsByCanvasPosition(Vector2 position)
    {
        if (GoGoods == null) return;
        Vector3 pos = position.ToVector3D_Canvas23D();
        Debug.Log("2dpos..." + pos + "  3dpos...." + position);
        Update3DGoodsByWorldPosition(pos);
    }


    public void UpdateGoodPos(Vector2 canvasPos)
    {
        Vector3 have3dPos = canvasPos.ToVector3D_Canvas23D();
        Update3DGoodsByWorldPosition(have3dPos);
    }

    /// <summary>
    /// 更新绑定到3D 物体 的界面Thumb的中心点
    /// </summary>
    public void UpdateThumbPivot()
    {
        if (GoGoods != null && Thumb != null)
        {
            // Runs only when the bounds' center lies more than 0.1 m from the object's origin in x
            // or z, and moves the pivot onto that origin so the thumb turns where the object does.
            // E.g. a center 0.2 m right on a 1.0 m wide box gives px 0.7 and a pivot x of 0.3;
            // smaller offsets leave the pivot unchanged.
            Bounds bounds = CGTools.GetBounds(GoGoods);
            if (bounds.size != Vector3.zero)
            {
                Vector3 center = bounds.center - GoGoods.transform.position;
                if (Mathf.Abs(center.x) > 0.1f || Mathf.Abs(center.z) > 0.1f)
                {
                    float width = bounds.size.x;
                    float height = bounds.size.z;
                    if (width > 0 && height > 0)
                    {
                        float ppx = center.x + width / 2;
                        float ppy = center.z + height / 2;

                        float px = ppx / width;
                        float py = ppy / height;
                        thumb.RectTran.pivot = new Vector2(1 - px, 1 - py);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null good gives null. Otherwise data and GoGoods must be set; rotation is the object's
    /// local Euler angles, and height and width are the float fields as text.
    /// </summary>
    public static GoodsPlaceCfg ToPlaceCfg(Goods g, RoomNameClass r=null)
    {
        if(g==null)
        {
            return null;
        }
        GoodsPlaceCfg gpcfg = new GoodsPlaceCfg();
        gpcfg.goodsId = g.data.goods_id;
        // Saved relative to the sample room, as DrawerMgr.LoadingGoods adds the room's offset back.
        gpcfg.position = g.pos3d - ApartmentMgr.Instance.GetSampleRoomRelativePos();
        gpcfg.rotation = g.GoGoods.transform.localEulerAngles;
        gpcfg.height = g.height.ToString();
        gpcfg.width = g.width.ToString();
        if(g.Thumb!=null)
        {
            gpcfg.wallId = g.Thumb.wallId;
        }
        gpcfg.roomInfo = r;

        return gpcfg;
    }

    public void UpdateThumbPosition(Vector3 position)
    {
        // A wall good's thumb is moved forward by half the depth of its first child's collider,
        // e.g. 0.2 m for a 0.4 m deep collider, so it marks the middle of the object rather than
        // the wall contact point. That child needs a Collider.
        if (attachmentType == PlaceType.Wall)
        {
            if (GoGoods.transform.childCount != 0)
            {
                float collide_z = GoGoods.transform.GetChild(0).GetComponent<Collider>().bounds.size.z / 2.0f;
                position += collide_z * GoGoods.transform.forward;
            }
        }
    

        if (Thumb != null)
        {
            Thumb.RectTran.anchoredPosition = position.ToVector2D_3D2Canvas();
        }
    }

    /// <summary>
    /// 只是位置
    /// </summary>
    public Vector2 GetThumbPos()
    {
        // Anchored canvas position of the thumb; the thumb must be set.
        return thumb.RectTran.anchoredPosition;
    }

    /// <summary>
    /// Place type of the resource currently selected, shared by all goods; CalcAttachmentType
    /// copies it into attachmentType and the static Is... properties test it.
    /// </summary>
    public static PlaceType SelectGoodsPlaceType = PlaceType.Floor;
    /// <summary>
    /// 校准物体的 放置类型
    /// </summary>
    public PlaceType CalcAttachmentType()
    {
        PlaceType placetype = SelectGoodsPlaceType;
        attachmentType = placetype;
        return placetype;
    }

    public static PlaceType CalcAttachmentTypeBy(System.Collections.IDictionary goInfo)
    {
        PlaceType placetype = PlaceType.Floor;
        // Without a "Detailsid" key the place is worked out from the integer "type" entry: door,
        // window or wall opening, and floor for any other type. With the key, "attachType" is used
        // as it stands.
        if (!goInfo.Contains("Detailsid"))
        {
            ResourceType rt = (ResourceType)int.Parse(goInfo["type"].ToString());
            if (rt == ResourceType.Door)
            {
                placetype = PlaceType.Door;
            }
            else if (rt == ResourceType.Win)
            {
                placetype = PlaceType.Win;
            }
            else if (rt == ResourceType.WallOpen)
            {
                placetype = PlaceType.WallOpen;
            }
            return placetype;
        }
        placetype = (PlaceType)(goInfo["attachType"].ToString().ToInt());
        return placetype;
    }

    /// <summary>
    /// Only the heading carries over to the canvas, negated; e.g. world y 45 gives canvas z -45.
    /// </summary>
    public static Vector3 CalcEulerAnglesInCanvas(Vector3 worldAngles)
    {
        Vector3 angle = Vector3.zero;
        angle.z = -worldAngles.y;
        return angle;
    }

    public static Vector3 Calc3DGoodsPosOffset()
    {
        // Ceiling goods start at the wall extrude offset and wall goods 0.6 m below it; every
        // other type gets zero.
        PlaceType attachmentType = SelectGoodsPlaceType;
        Vector3 offset = Vector3.zero;
        switch (attachmentType)
        {
            case PlaceType.Ceiling:
                offset = X_SingletonMonoBehaviour<ApartmentMgr>.Instance.wallExtrudeOffset;
                break;
            case PlaceType.Wall:
                offset = (X_SingletonMonoBehaviour<ApartmentMgr>.Instance.wallExtrudeOffset) - new Vector3(0, 0.6f, 0);
                break;
            case PlaceType.Desktop:
                break;
            case PlaceType.Blanket:
                break;
            case PlaceType.Floor:
                break;
        }

        return offset;
    }

    public static bool IsResourceBlanket
    {
        get { return SelectGoodsPlaceType == PlaceType.Blanket; }
    }
    public static bool IsWallFloorLine
    {
        get { return SelectGoodsPlaceType == PlaceType.WallFloorLine; }
    }

    public static bool IsBaseboardTexture
    {
        get { return SelectGoodsPlaceType == PlaceType.BaseboardTexture; }
    }
    public static bool IsResourceFloorTexture
    {
        get { return SelectGoodsPlaceType == PlaceType.FloorTexture; }
    }
    public static bool IsResourceWallTexture
    {
        get { return SelectGoodsPlaceType == PlaceType.WallTexture; }
    }
    /// <summary>
    /// True for any of the four texture or line types.
    /// </summary>
    public static bool IsResourceMaterialTexture
    {
        get { return IsResourceFloorTexture || IsResourceWallTexture || IsBaseboardTexture || IsWallFloorLine; }
    }
    #endregion
}

/// <summary>
/// Static checks of integer place codes; IsHole groups door, window and wall opening, the types
/// Goods scales only along x.
/// </summary>
public static class ResUtil
{
    public static bool IsHole(int place)
    {
        return place == (int)PlaceType.Door || place == (int)PlaceType.Win || place == (int)PlaceType.WallOpen;
    }
    public static bool IsMaterialTexture(int place)
    {
        return place == (int)PlaceType.FloorTexture || place == (int)PlaceType.WallTexture || place == (int)PlaceType.BaseboardTexture || place == (int)PlaceType.BaseboardTexture;
    }

    /// <summary>
    /// 是否窗
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsWin(int _place)
    {
        return (_place == (int)PlaceType.Win);
    }

    /// <summary>
    /// 是否地板材质
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsFloorTexture(int _place)
    {
        return (_place == (int)PlaceType.FloorTexture);
    }

    /// <summary>
    /// 是否墙面材质
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsWallTexture(int _place)
    {
        return (_place == (int)PlaceType.WallTexture);
    }
    /// <summary>
    /// 是否门
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsDoor(int _place)
    {
        return (_place == (int)PlaceType.Door);
    }

    /// <summary>
    /// 是否墙洞
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsWallOpen(int _place)
    {
        return (_place == (int)PlaceType.WallOpen);
    }

    /// <summary>
    /// 墙面上物体
    /// </summary>
    /// <param name="_place"></param>
    /// <returns></returns>
    public static bool IsCommon(int _place)
    {
        // Counts wall, wall-and-floor, floor and desktop placements as common; Goods.IsCommon
        // instead tests for a positive code.
        return _place == (int)PlaceType.Wall
            || _place == (int)PlaceType.WallAndFloor
            || _place == (int)PlaceType.Floor
            || _place == (int)PlaceType.Desktop;
    }

    public static bool IsPillar(int _place)
    {
        return _place == (int)PlaceType.Pillar;
    }
}
