/*
 * Drives an orbit camera around a target Transform from mouse or touch input, running each frame
 * in LateUpdate. RotateCamera accumulates yaw x and pitch y and turns them into a rotation.
 * MoveCamera then adjusts and clamps the distance, and SetPositon places the camera behind the
 * target along that rotation, raised by targetHeight. PanCamera moves the target itself across
 * ground hit points, so the orbit centre slides with the drag. Static helpers act on the singleton
 * Instance: the tween moves change distance and target position over 0.5 seconds, and LockDistance
 * eases the distance toward a fixed value while zoom input is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

[AddComponentMenu("Camera-Control/WoW Camera")]
public class MouseScrollWheel : X_SingletonMonoBehaviour<MouseScrollWheel>
{
    public Transform target;

    private Camera cam;
    public Text debugLabel;
    public float targetHeight = 0.1f;

    public float distance = 2f;
    public float maxDistance = 20f;
    public float minDistance = 2.5f;
    public float xSpeed = 250f;
    public float ySpeed = 120f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float zoomRate = 20f;
    public float rotationDampening = 3f;
    /// <summary>
    /// Backing field for enable; while it is false, LateUpdate returns before doing anything.
    /// </summary>
    private bool mEnable = true;

    /// <summary>
    /// Accumulated yaw (x) and pitch (y) in degrees; pitch is kept signed through Mathf.DeltaAngle
    /// so the limits can clamp it, while yaw is never wrapped.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;
    /// <summary>
    /// Pose captured on the first frame that completes a move; SlerpTrans eases back to it whenever
    /// CanInteraction is false.
    /// </summary>
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private bool psCatched = false;
    private bool mPanelIsOpen = false;
    /// <summary>
    /// Lerp rate and goal distance, used only while lockDistance is true.
    /// </summary>
    private float spring = 3.0f;
    private float targetDistance = 0.0f;
    private bool lockDistance = false;
    public static bool CanInteraction = true;
    private Quaternion rotation;
    private Vector3 position;
    public bool moveEnable = true;
    float orignTargetHeight;
    bool isMobile = false;
    public bool IsRotating = false;
    /// <summary>
    /// Vector3.zero in these three fields means either "no previous pan sample" or "no ground hit".
    /// </summary>
    Vector3 screenPos = Vector3.zero;
    Vector3 lastScreenPos= Vector3.zero;
    Vector3 lastHitPos= Vector3.zero;
    public bool canMoveRotate = true;
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
    bool twoFingerPan = false;

    private void OnEnable()
    {
        // While goods are being dragged (true), canMoveRotate turns off and LateUpdate skips all
        // camera handling; OnDisable removes this listener.
        AssignSys.AddAss<bool>("IsDragingGoods", DetectDragRoate);
    }

    private void OnDisable()
    {
        AssignSys.RemoveAt<bool>("IsDragingGoods", DetectDragRoate);
    }

    public void DetectDragRoate(bool b)
    {
        canMoveRotate = !b;
    }

    public override void Awake()
    {
        base.Awake();
        isMobile = true;

    }
    // Use this for initialization
    void Start()
    {
        psCatched = false;
        if (orignTargetHeight == 0f)
        {
            orignTargetHeight = targetHeight;
        }
        var angles = transform.eulerAngles;

        x = angles.y;
        // DeltaAngle maps an eulerAngles.x of 350 to -10, so a slightly upward pitch stays inside
        // yMinLimit..yMaxLimit instead of being clamped to 80.
        y = Mathf.DeltaAngle(0f, angles.x);
        // Make the rigid body not change rotation   
        if (gameObject.GetComponent<Rigidbody>())
            gameObject.GetComponent<Rigidbody>().freezeRotation = true;
        targetDistance = distance;
        cam = transform.GetComponent<Camera>();

    }


    /// <summary>
    /// Re-derives yaw, pitch and distance from the camera's current transform and cancels any
    /// distance lock, so the next frame continues from this pose; target must be set.
    /// </summary>
    public void ResetParamManu()
    { 
        var angles = transform.eulerAngles;
        x = angles.y;
        y = Mathf.DeltaAngle(0f, angles.x);
        distance= Vector3.Distance(transform.position, target.position);
        lockDistance = false;
    }

    public void MoveTargetTo(MouseScrollWheelData _data)
    {
        SetEnable(true);
        moveEnable = true;

        // The rotation applies at once; only the distance and the target position are tweened over
        // 0.5 seconds.
        SetPosition_Rot(Quaternion.Euler(_data.rot));

        DOTween.To(() => distance, (x) => distance = x, _data.dis, 0.5f);
        target.DOMove(_data.tPos, 0.5f);
    }

    public  void MoveTarget(Vector3 pos, float distance)
    {
        SetEnable(true);
        moveEnable = true;
        // The parameter shadows the field, so this.distance names the field being tweened.
        DOTween.To(() => this.distance, (x) => this.distance = x, distance, 0.5f);
        target.DOMove(pos, 0.5f);
    }

    /// <summary>
    /// Instance is dereferenced without a null check, so a singleton instance must exist.
    /// </summary>
    public static void MoveTargetTo(Vector3 pos, float distance)
    {
        MouseScrollWheel.SetEnable(true);
        MouseScrollWheel.Instance.moveEnable = true;

        DOTween.To(() => MouseScrollWheel.Instance.distance, (x) => MouseScrollWheel.Instance.distance = x, distance, 0.5f);
        MouseScrollWheel.Instance.target.DOMove(pos, 0.5f);
    }

    public static void MoveTargetTo(Transform transform, float distance = -1f)
    {
        if (MouseScrollWheel.Instance != null)
        {
            float d = distance;

            // A negative distance means it is derived from size: twice the largest collider bounds
            // extent, e.g. size (1, 3, 2) gives 6; the Transform must carry a Collider.
            if (d < 0)
            {
                Vector3 size = transform.GetComponent<Collider>().bounds.size;
                d = Mathf.Max(Mathf.Max(size.x, size.y), size.z) * 2f;
            }
            MoveTargetTo(transform.position, d);
        }
    }

    public static void SetMoveEnable(bool value)
    {
        if (MouseScrollWheel.Instance != null)
        {
            MouseScrollWheel.Instance.moveEnable = value;
        }
    }

    public static void SetEnable(bool value)
    {
        if (MouseScrollWheel.Instance != null)
        {
            MouseScrollWheel.Instance.enable = value;
        }
    }

    /// <summary>
    /// Write-only; while true, a mouse press over UI blocks rotation for that frame (see
    /// RotateCamera).
    /// </summary>
    public static bool PanelOpen
    {
        set
        {
            if (MouseScrollWheel.Instance != null)
            {
                MouseScrollWheel.Instance.mPanelIsOpen = value;
            }
        }
    }

    public static void SetDistances(float max, float min)
    {
        MouseScrollWheel camera = MouseScrollWheel.Instance;
        if (camera != null)
        {
            camera.maxDistance = max;
            camera.minDistance = min;
        }
    }


    public bool enable
    {
        set
        {
            mEnable = value;
        }
        get
        {
            return mEnable;
        }
    }

    /// <summary>
    /// MoveCamera then eases distance toward theDistance at rate theSpring and ignores zoom input
    /// until the gap is under 0.01, when the lock clears itself.
    /// </summary>
    public static void LockDistance(float theDistance, float theSpring)
    {
        MouseScrollWheel camera = MouseScrollWheel.Instance;
        if (camera != null)
        {
            camera.targetDistance = theDistance;
            camera.lockDistance = true;
            camera.spring = theSpring;
        }
    }


    public static void UnLockDistance()
    {
        MouseScrollWheel camera = MouseScrollWheel.Instance;
        if (camera != null)
        {
            camera.lockDistance = false;
        }
    }

    /// <summary>
    /// True when the new touch pair is farther apart than the old one, e.g. old (0,0)-(3,4) has
    /// length 5 and new (0,0)-(6,8) has length 10, giving true; equal lengths give false.
    /// </summary>
    private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        float length1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float length2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (length1 < length2)
        {
            //放大手势  
            return true;
        }
        return false;
    }

    void LateUpdate()
    {
        if (!canMoveRotate)
        {
            return;
        }
        // Recomputed every frame from live touches, so the value set in Awake lasts only until the
        // first LateUpdate.
        isMobile = (Input.touchCount > 0);


        // Cleared before MoveCamera, so only a same-direction two-finger drag in this frame turns
        // on touch panning.
        twoFingerPan = false;

        if (!target )
        {
            return;
        }

        if (!mEnable)
        {
            return;
        }

        // False means interaction is disabled or a press over UI is blocked; zoom, default capture
        // and pan are then skipped for this frame.
        if (!RotateCamera())
        {
            return;
        }

        MoveCamera();


        // Runs once, after the first successful move, so the defaults hold the first computed
        // pose.
        if (!psCatched)
        {
            defaultPosition = position;
            defaultRotation = rotation;
            psCatched = true;
        }
        // On a two-finger pan frame, PanCamera has already run inside MoveCamera and runs again
        // here.
        PanCamera();
    }

    void MoveCamera()
    {
        if (lockDistance)
        {
            // Exponential approach: each frame closes deltaTime*spring of the remaining gap, e.g.
            // spring 3 at 0.02 s closes 6%.
            distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * spring);
            if (Mathf.Abs(distance - targetDistance) < 0.01f)
            {
                lockDistance = false;
            }
        }
        else
        {
            if (isMobile)
            {
               
                if (Input.touchCount > 1)
                {
                    // Zoom or pan only while at least one of the two touches is moving
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        Vector2 tempPosition1 = Input.touches[0].position;
                        Vector2 tempPosition2 = Input.touches[1].position;
                        Vector2 deltaPosition1 = Input.touches[0].deltaPosition;
                        Vector2 deltaPosition2 = Input.touches[1].deltaPosition;

                        // A dot product of zero or less means the fingers move apart or together
                        // (pinch); a positive one means they move the same way (pan).
                        float dt = Vector2.Dot(deltaPosition1, deltaPosition2);

                        if (dt <= 0)
                        {
                            // Takes the x delta of the touch further right plus the y delta of the
                            // higher touch, so spreading is positive: right finger +20 x and left
                            // finger -20 x with no y motion give 20*0.05 = 1, and distance drops
                            // by 1 (zoom in).
                            float de = tempPosition1.x > tempPosition2.x ? deltaPosition1.x : deltaPosition2.x;
                            de += tempPosition1.y > tempPosition2.y ? deltaPosition1.y : deltaPosition2.y;
                            de *= 0.05f;
                            distance -= de;
                            twoFingerPan = false;
                        }
                        else if(dt > 0)
                        {
                            twoFingerPan = true;
                            PanCamera();
                        }
                    }


                }
            }
            else
            {
                // The step scales with the current distance: scroll 0.1, deltaTime 0.02, zoomRate
                // 20 and distance 10 give 0.4, so distance becomes 9.6.
                distance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(distance);

            }
        }

        // The clamp applies on every branch, including the locked easing.
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        SetPositon();
    }

    void SetPositon()
    {
        // Puts the camera distance units behind the target along the view direction and
        // targetHeight above it; e.g. identity rotation, target at origin, distance 2 and height
        // 0.1 give (0, 0.1, -2).
        position = target.position - (rotation * Vector3.forward * distance + new Vector3(0.0f, -targetHeight, 0.0f));
        // A NaN result leaves the camera where it was and only logs.
        if (!double.IsNaN(position.x) && !double.IsNaN(position.y) && !double.IsNaN(position.z))
        {
            transform.position = position;
        }
        else
        {
            Debug.Log("transform.position -----------------   " + y + " : " + x);
        }
    }



    /// <summary>
    /// Sets the rotation directly, then resyncs x and y from it, so the next RotateCamera continues
    /// from this orientation instead of snapping back.
    /// </summary>
    void SetPosition_Rot(Quaternion rot)
    {
        rotation = rot;

        transform.rotation = rotation;

        SetPositon();

        x = rotation.eulerAngles.y;

        y = Mathf.DeltaAngle(0f, rotation.eulerAngles.x);
    }

    void SlerpTrans(Vector3 pos, Quaternion rot)
    {
        // Moves deltaTime*3 of the way on each call, so the camera converges over several frames;
        // yaw and pitch are resynced for when interaction resumes.
        transform.position = Vector3.Slerp(transform.position, pos, Time.deltaTime * 3f);
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, Time.deltaTime * 3f);

        var angles = transform.eulerAngles;
        x = angles.y;
        y = Mathf.DeltaAngle(0f, angles.x);
    }

    // 镜头旋转 返回值为是否可以操作
    bool RotateCamera()
    {
        if (!CanInteraction)
        {
            // Returning false makes LateUpdate skip zoom and pan while the camera glides to the
            // default pose.
            SlerpTrans(defaultPosition, defaultRotation);
            return false;
        }
        // With touches, the first touch's fingerId is tested against UI; otherwise the mouse
        // pointer is. Over UI, rotation is blocked only if a panel is open or a UI object is
        // selected.
        if (Input.GetMouseButton(0) && EventSystem.current != null && (Input.touchCount > 0 ? EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : EventSystem.current.IsPointerOverGameObject())) //表示鼠标在UI上
        {

            if (mPanelIsOpen)
            {
                return false;
            }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                return false;
            }
        }

        float deltaX = 0.0f;
        float deltaY = 0.0f;
        if (moveEnable)
        {
            if (isMobile)
            {
                // One finger rotates; two-finger input is left to MoveCamera for zoom or pan.
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        deltaX = Input.touches[0].deltaPosition.x * 0.2f;
                        deltaY = Input.touches[0].deltaPosition.y * 0.2f;
                    }
                }
            }
            else
            {
                Vector2 _deltaP = CGTools.GetMouseMoveDelta();
                deltaX = _deltaP.x * xSpeed * 0.02f;
                deltaY = _deltaP.y * ySpeed * 0.02f;
            }

            //加快地摊镜头平移速度
            if(DrawerMgr.viewMode == ViewMode.stall)
            {
                deltaX *= 3;
                deltaY *= 3;
            }
            x += deltaX;
            // Because deltaY is subtracted, dragging upward lowers the pitch.
            y -= deltaY;
        }

        // Only pitch is limited: ClampAngle first wraps a value beyond ±360 once (370 becomes 10),
        // then clamps it to yMinLimit..yMaxLimit, which default to -20..80.
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        // On NaN or infinite angles the rotation is left unchanged, and the method still returns
        // true.
        if (!double.IsNaN(y) && !double.IsNaN(x) && !double.IsInfinity(x))
        {
            rotation = Quaternion.Euler(y, x, 0);


            // Rotate the camera to new rotation
            if (!double.IsNaN(rotation.x) && !double.IsNaN(rotation.y) && !double.IsNaN(rotation.z) && !double.IsNaN(rotation.w))
                transform.rotation = rotation;
            else
            {
                Debug.Log("Quaternion.Euler ---------------   " + y + " : " + x);
            }


        }
        else
        {
            Debug.Log("ClampAngle ---------------   " + y + " : " + x);

        }
        return true;
    }

    void PanCamera()
    {
        // Keeps the target's orientation matched to the camera's on every call.
        target.rotation = transform.rotation;

        Vector3 eularAngle = target.eulerAngles;



        eularAngle.y = transform.eulerAngles.y;


        target.eulerAngles = eularAngle;

        float deltaX = 0;
        float deltaY = 0;
        // Touch panning runs only when MoveCamera flagged a same-direction two-finger drag;
        // otherwise the right mouse button pans.
        if (isMobile && twoFingerPan)
        {
            if (Input.touchCount >= 1)
            {
                // Pan only while the first touch is moving
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // These deltas only decide whether a pan step happens this frame; how far the
                    // target moves comes from the ground hit points below.
                    deltaX = -Input.touches[0].deltaPosition.x;
                    deltaY = -Input.touches[0].deltaPosition.y;
                }
            }
            
        }
        else
        {
            if (Input.GetMouseButton(1))
            {
                deltaX = -Input.GetAxis("Mouse X");
                deltaY = -Input.GetAxis("Mouse Y");
            }
        }
        

        // With no movement, the previous samples are cleared, so the next drag starts without
        // jumping from a stale position.
        if (deltaX == 0 && deltaY == 0)
        {
            lastHitPos = Vector3.zero;

            lastScreenPos = Vector3.zero;

            return;
        }


        screenPos = Input.mousePosition;

        // The current and previous screen positions are both raycast to the ground, and shifting
        // the target by their difference keeps the ground point under the pointer fixed. The step
        // is skipped when either ray misses or there is no previous position.
        Vector3 mouseHitPos = FindFingerHitPoint(screenPos, cam);

        lastHitPos = FindFingerHitPoint(lastScreenPos, cam);

        if (lastScreenPos != Vector3.zero && mouseHitPos != Vector3.zero && lastHitPos != Vector3.zero)
            target.position -= mouseHitPos - lastHitPos;


        lastScreenPos = Input.mousePosition;


    }

    /// <summary>
    /// //生成射线 发出射线，返回碰到的点
    /// </summary>
    /// <param name="screenPoint"></param>
    /// <param name="camera"></param>
    /// <returns></returns>
    Vector3 FindFingerHitPoint(Vector3 screenPoint, Camera camera)
    {
        // Searches the ground layer only, up to 50 units. The hit that comes last in the array
        // wins, and RaycastAll does not guarantee that this is the nearest. Vector3.zero means no
        // hit.
        RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(screenPoint), 50f,
            X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskGround);

        Vector3 vec = Vector3.zero;
        if (hits.Length != 0)
        {
            for(int i = 0; i < hits.Length; i++)
            {
                if(hits[i].collider != null)
                {
                    vec = hits[i].point;
                }
            }
           
        }

        return vec;
    }

    static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360f;
        if (angle > 360f)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}

/// <summary>
/// Saved view for MoveTargetTo(MouseScrollWheelData): tPos is the target position, rot the camera's
/// Euler angles and dis the orbit distance.
/// </summary>
public class MouseScrollWheelData
{
    public Vector3 tPos { get; set; }
    public Vector3 rot { get; set; }
    public float dis { get; set; }

    public MouseScrollWheelData()
    {

    }

    public MouseScrollWheelData(Vector3 _tPos, Vector3 _rot, float _dis)
    {
        this.tPos = _tPos;
        this.rot = _rot;
        this.dis = _dis;
    }
}
