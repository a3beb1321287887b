/*
 * Makes a placed 3D goods object selectable and draggable, shows millimetre ruler labels and a red
 * box outline while it is selected, and opens or closes its animator when a Player collider passes
 * through its trigger. Selection runs through the shared "SAMPLE_HOUSE_SELECT" channel, so
 * selecting one instance tells every other enabled instance to deselect. A drag records the
 * starting transform, moves the object along the floor or against a wall, then syncs the 2D view
 * and pushes an undo command. Init must run before selection or trigger changes, because those
 * read the collider and goods it stores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using System;

public class DragRotator3D : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public string uuid = "";
    PlaceType attachType = PlaceType.Floor;
    Rigidbody theRigidBody;
    BoxCollider theCollider;
    public Animator animator;

    /// <summary>
    /// Whether the door animation is currently open; Open uses it to avoid setting the animator
    /// again.
    /// </summary>
    bool isOpen;
    float lastClickTime;

    string playerTag = "Player";

    public int categoryid = -1;
    [HideInInspector]
    public TransState oldTs = new TransState();
    public Goods goods;
    public HighGlow highLight;

    bool selected;
    public bool isSelected
    {
        get { return selected; }
        // A false value passes a string other than uuid, so SetSelectShow takes its deselect path
        // (as long as uuid differs from that string), because false paired with the object's own
        // uuid returns early.
        set
        {
            if (value)
                SetSelectShow(value, uuid);
            else
                SetSelectShow(value, "-asdfasdf");
        }
    }

    // Plane 相关变量
    Plane plane;
    /// <summary>
    /// Distance along the ray to the drag plane, filled by plane.Raycast in OnDrag.
    /// </summary>
    float enter;
    Vector3 hit; // 点击屏幕，射线与Floor3d平面的交点
    Ray ray;

    public TextMesh lenTxtMesh;
    public TextMesh heightTxtMesh;
    public TextMesh widthTxtMesh;

    void Awake()
    {
    }

    void Start()
    {
        // The drag plane passes through the object's start position with the object's up axis as
        // its normal, so translation stays at that height unless a floor or wall hit overrides it.
        plane.SetNormalAndPosition(transform.up, transform.position);
        RectCollider();
    }

    /// <summary>
    /// 物体包含多个模型包围盒时，只保留最外层的一个
    /// </summary>
    void RectCollider()
    {
        // GetComponentsInChildren also returns this object's own colliders, so all of them are
        // disabled first. Then the root's box collider is re-enabled, or its mesh collider if it
        // has no box.
        if (gameObject != null)
        {
            var childBoxCols = GetComponentsInChildren<BoxCollider>();
            var childMeshCols = GetComponentsInChildren<MeshCollider>();

            // Closed all the child collider
            for (int i = 0; i < childBoxCols.Length; i++)
            {
                childBoxCols[i].enabled = false;
            }

            for (int i = 0; i < childMeshCols.Length; i++)
            {
                childMeshCols[i].enabled = false;
            }

            if (GetComponent<BoxCollider>()) GetComponent<BoxCollider>().enabled = true;
            else if (GetComponent<MeshCollider>()) GetComponent<MeshCollider>().enabled = true;
        }
    }

    void OnEnable()
    {
        // Each enabled instance subscribes, so one broadcast reaches every selectable object in
        // the scene.
        AssignSys.AddAss<bool, string>("SAMPLE_HOUSE_SELECT", SetSelectShow);
    }

    void OnDisable()
    {
        AssignSys.RemoveAt<bool, string>("SAMPLE_HOUSE_SELECT", SetSelectShow);
    }

    /// <summary>
    /// goods, uuid and AttachType are only set when g is not null.
    /// </summary>
    public void Init(Goods g)
    {
        if (g != null)
        {
            goods = g;
            uuid = goods.uuid;
            // Only wall or window goods take the wall-snapping branch in OnDrag.
            isOnWall = goods.IsWin || goods.IsWall;
        }

        isOpen = false;
        if (g != null) AttachType = g.attachmentType;
        // The box collider is cached here. SetColliderIsTrigger, the ruler labels and the
        // selection outline all depend on it.
        theCollider = GetComponent<BoxCollider>();
    }

    public void SetColliderIsTrigger(bool value)
    {
        theCollider.isTrigger = value;
    }


    TextMesh GenRuleMesh(Vector3 pos, int v, int index = 0)
    {
        var go = GameObject.Instantiate(Resources.Load("Gizmo/3dRuler") as GameObject);
        TextMesh txt = go.GetComponent<TextMesh>();
        txt.text = v + "mm";
        go.transform.SetParent(transform);
        go.name = index.ToString();
        go.transform.localScale = Vector3.one * 0.1f;

        // Index 0 labels length, 1 labels height and 2 labels width, and each gets its own local
        // rotation.
        if (index == 0)
            go.transform.localEulerAngles = new Vector3(90, -90, 0);
        else if (index == 1)
            go.transform.localEulerAngles = new Vector3(180, 90, -90);
        else
            go.transform.localEulerAngles = new Vector3(90, 0, 0);

        go.transform.position = pos;
        return txt;
    }

    public void SetSelectShow(bool b, string _uuid)
    {
        // Only a real change of state is processed. Selecting with a matching uuid selects,
        // deselecting with a non-matching uuid deselects, and the two other combinations return.
        if (selected != b)
        {
            if (b && uuid == _uuid)
            {
                // Tells all subscribers to deselect. The others see a foreign uuid with false and
                // clear their flag. This instance is still unselected at this point, so its own
                // copy of the call is ignored by the check above.
                AssignSys.Invoke<bool, string>("SAMPLE_HOUSE_SELECT", false, uuid);

                TransfromMgr.Instance.SetSelectObj(this.gameObject);
            }
            else if (!b && uuid == _uuid)
            {
                return;
            }
            else if (b && uuid != _uuid)
            {
                return;
            }

            selected = b;

            // Ruler labels are built once on the first selection change and reused; they read
            // theCollider and goods, so Init must have run first. Without a box there are no labels.
            if (theCollider == null)
                return;
            if (lenTxtMesh == null)
                lenTxtMesh = GenRuleMesh(transform.position + new Vector3(theCollider.size.x / 2, 0, 0), goods.data.length);

            if (heightTxtMesh == null)
                heightTxtMesh = GenRuleMesh(transform.position + new Vector3(theCollider.size.x / 2, theCollider.size.y / 2, -theCollider.size.z / 2), goods.data.height, 1);

            if (widthTxtMesh == null)
                widthTxtMesh = GenRuleMesh(transform.position - new Vector3(0, 0, theCollider.size.z / 2), goods.data.width, 2);
            SetShowSize(selected);
        }
    }
    public void SetShowSize(bool b)
    {
        var t = b;
        // Labels appear only when the object is selected and the manager's scale display is on.
        if (!TransfromMgr.Instance.IsShowScale)
            t = false;
        if (lenTxtMesh == null)
            return;
        lenTxtMesh.gameObject.SetActive(t);
        heightTxtMesh.gameObject.SetActive(t);
        widthTxtMesh.gameObject.SetActive(t);

        // The distance display follows the same visibility, but only for objects with a box
        // collider.
        if (gameObject.GetComponent<BoxCollider>())
            ShowDistance.Instance.IsShowDistance = t;
    }

    public void Update()
    {
        if (selected)
        {
            if (theCollider != null)
            {
                // Redrawn every frame while selected, using the collider's centre and size, scaled
                // by the transform.
                zaltevan.Gizmos.DrawColliderBox(transform.position,
                    theCollider.center,
                    theCollider.size,
                    transform.localScale,
                    transform.up,
                    transform.forward,
                    Color.red);
            }
        }
    }


    public void LightOn(Color color)
    {
        FreeRigidbody();
        highLight.lightOn();
        lastClickTime = Time.time;
    }
    public PlaceType AttachType { get => attachType; set => attachType = value; }

    public void LightOff(bool immediate = false)
    {
        highLight.lightOff();
        FreezeRigidBody();
    }

    /// <summary>
    /// The rigidbody is added lazily on first use. Freezing Y and all rotation lets physics push
    /// the object only across the horizontal plane while it is lit.
    /// </summary>
    public void FreeRigidbody()
    {
        if (theRigidBody == null)
        {
            theRigidBody = gameObject.AddComponent<Rigidbody>();
            theRigidBody.mass = 0.1f;
            theRigidBody.drag = 0.1f;
        }
        if (theRigidBody != null)
        {
            theRigidBody.useGravity = true;
            theRigidBody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        }
    }

    public bool isDraging = false;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the object the manager currently holds as selected starts a drag. isDraging gates
        // OnDrag.
        if (TransfromMgr.Instance.select3d == null) return;

        if (TransfromMgr.Instance.select3d == this)
        {
            isDraging = true;
            SetTransState();

            AssignSys.Invoke<bool>("IsDragingGoods", true);

            AssignSys.Invoke("CameraControlByTransformOperation", TransfromMgr.Instance.transOperation);
        }

    }


    public void OnEndDrag(PointerEventData eventData)
    {
        if (!selected) return;

        isDraging = false;

        AssignSys.Invoke<bool>("IsDragingGoods", false);

        // With no active operation, the function returns before any refresh or undo entry is made.
        if (TransfromMgr.Instance.transOperation == TransformOperation.None) return;

        AssignSys.Invoke("CameraControlByTransformOperation", TransformOperation.None);

        AssignSys.Invoke("Refresh3DGoodsPos", transform);//只刷新三维物体

        if (ShowDistance.Instance.IsAdsorption)
            goods.AutoAdsorption();

        DrawerMgr.Instance.Refresh2DPosBy3dPos(goods);

        // The command is added before SetTransState overwrites oldTs, so oldTs still holds the
        // pre-drag state. The call after it makes the new position the baseline for the next drag.
        MyCommandStack.Instance.AddCommand_TransState(this);
        SetTransState();
    }


    Vector3 screenSpace, offset;
    public void OnDrag(PointerEventData eventData)
    {
        if (!isDraging) return;

        if (TransfromMgr.Instance.transOperation == TransformOperation.Translate)
        {
            Ray ray = TransfromMgr.Instance.cam.ScreenPointToRay(Input.mousePosition);

            // 算出射线与平面的交点
            plane.Raycast(ray, out enter);
            // The plane intersection is the fallback target when neither the wall layer nor the
            // floor layer is hit within 200 units.
            hit = ray.GetPoint(enter);

            RaycastHit raycastHit;
            // 射线与墙每个平面的交点
            if (isOnWall && Physics.Raycast(ray, out raycastHit, 200, (int)PublicManager.Instance.layerMaskWall3d))
            {
                // Moves the object so that its collider face nearest the wall hit reaches that hit
                // point horizontally. For example, with the centre at (0,0,0), the closest point
                // at (0.5,0,0) and the wall hit at (2,1,0), dis is 1.5 and the direction is
                // (1,0,0), so the target becomes (1.5,0,0). Its height then comes from the hit,
                // giving (1.5,1,0).
                Vector3 closestPointV3 = theCollider.ClosestPoint(new Vector3(raycastHit.point.x, transform.position.y, raycastHit.point.z));
                float dis = Vector3.Distance(
                    new Vector3(closestPointV3.x, transform.position.y, closestPointV3.z),
                    new Vector3(raycastHit.point.x, transform.position.y, raycastHit.point.z));
                Vector3 dirV3 = (new Vector3(closestPointV3.x, transform.position.y, closestPointV3.z) - transform.position).normalized;
                Vector3 posV3 = transform.position + dis * dirV3;
                posV3.y = raycastHit.point.y;
                TransfromMgr.Instance.Refresh3DGoodsPos(posV3);
                goods.Update3DGoodsByWorldPosition(posV3);
                return;
            }
            else if (Physics.Raycast(ray, out raycastHit, 200, (int)PublicManager.Instance.layerMaskFloor3d))
            {
                // A floor hit replaces the plane point, so the object follows the actual floor
                // surface.
                hit = raycastHit.point;
            }
            TransfromMgr.Instance.Refresh3DGoodsPos(hit);

            goods.Update3DGoodsByWorldPosition(hit);
        }
    }

    private bool isOnWall = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks do nothing when no transform operation is active or when the goods is a hole.
        if (TransfromMgr.Instance.transOperation == TransformOperation.None ||
            (goods != null && goods.IsHole()))
            return;

        AssignSys.Invoke("GizmoMove", goods);
        AssignSys.Invoke("SRSelectClickDetect", Input.mousePosition, SRSelectMode.Furniture);
    }

    /// <summary>
    /// Holds the object fully still with gravity off until the next LightOn.
    /// </summary>
    public void FreezeRigidBody()
    {
        if (theRigidBody != null)
        {
            theRigidBody.useGravity = false;
            theRigidBody.constraints = RigidbodyConstraints.FreezePositionY
                | RigidbodyConstraints.FreezePositionX
                | RigidbodyConstraints.FreezePositionZ
                | RigidbodyConstraints.FreezeRotationX
                | RigidbodyConstraints.FreezeRotationY
                | RigidbodyConstraints.FreezeRotationZ
                ;
        }
    }

    public void SetTransState()
    {
        // Under a TransfromMgr parent, the gizmo parent carries the movement, so position is read
        // from the parent. Rotation is always world and scale is always local.
        if (transform && transform.parent && transform.parent.GetComponent<TransfromMgr>())
        {
            oldTs.position = transform.parent.localPosition;
            oldTs.rotation = transform.rotation;
            oldTs.scale = transform.localScale;
        }
        else
        {
            oldTs.position = transform.localPosition;
            oldTs.rotation = transform.rotation;
            oldTs.scale = transform.localScale;
        }

    }

    public TransState GetOldTransState()
    {
        // Returns a new instance rather than oldTs itself, so later SetTransState calls do not
        // change the value the caller received.
        return new TransState(
            oldTs.position,
            oldTs.rotation,
            oldTs.scale);
    }

    public TransState GetCurrTransState()
    {
        if (transform && transform.parent && transform.parent.GetComponent<TransfromMgr>())
        {
            return new TransState(
             transform.parent.localPosition,
             transform.rotation,
             transform.localScale);
        }
        else
            return new TransState(
             transform.localPosition,
             transform.rotation,
             transform.localScale);
    }

    void Open(Collider other)
    {
        if (isOpen)
        {
            return;
        }

        if (animator == null)
        {
            return;
        }

        // Opens only when the two forward axes are within about 37 degrees of parallel, either
        // facing the same way or opposite. A dot of 0.8 has a magnitude of 0.8.
        if (Mathf.Abs(Vector3.Dot(other.transform.forward, transform.forward)) > 0.8f)
        {
            isOpen = true;
            animator.SetBool("open", isOpen);
        }
    }

    void Close()
    {
        isOpen = false;
        animator.SetBool("open", isOpen);

    }

    private void OnTriggerEnter(Collider other)
    {

        if (!other.tag.Equals(playerTag))
        {
            return;
        }

        if (animator != null)
        {
            // Resetting first lets Open re-check the alignment for each new Player entry.
            Close();
        }
        Open(other);
    }

    private void OnTriggerStay(Collider other)
    {

        if (!other.tag.Equals(playerTag))
        {
            return;
        }
        if (animator != null)
        {
            // Keeps trying while the Player stays inside, so a collider that turns into alignment
            // after entering still opens the door.
            Open(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.tag.Equals(playerTag))
        {
            return;
        }
        if (animator != null)
        {
            Close();
        }
    }


    void ClearCommands()
    {
    }
}
