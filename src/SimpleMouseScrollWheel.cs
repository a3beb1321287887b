/*
 * Orbit camera driven in LateUpdate, which runs only after DoStart enables it (Awake turns
 * canOperate off). Each frame, once the target, enable flag and touch area pass, RotateCamera
 * turns yaw x and pitch y from a one-finger or mouse drag. MoveCamera then zooms from a lerp lock
 * or a pinch, clamps the distance, and places the camera behind the target along its forward axis.
 * The sun light's yaw can follow the camera. DoStart and StoreParamManu record origin values that
 * ResetToOrign restores, and GetOrign returns a Vector4 the four-argument ResetToOrign accepts.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 鼠标旋转镜头 屏幕两触点拖动拉近拉远镜头 单触点拉远镜头(pro改写为单点缩放)
/// </summary>
[AddComponentMenu("Camera-Control/Simple WoW Camera")]
public class SimpleMouseScrollWheel : MonoBehaviour
{
    public Transform target;//场景
    public UnityEngine.UI.Text debugLabel;//调试

    /// <summary>
    /// Yaw (x) and pitch (y) in degrees; pitch is kept in signed form through DeltaAngle.
    /// </summary>
    private float x, y;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    /// <summary>
    /// Set once the first successful rotation frame has stored defaultPosition and defaultRotation,
    /// which RotateCamera eases back to when CanInteraction is false.
    /// </summary>
    private bool psCatched = false;                 //双手指
    private bool mPanelIsOpen;                      //UI界面是否打开
    public float targetHeight = 0.1f;               //注视点的高度(注视点与相机在同一个平面上)             
    public float distance = 2.0f;                   //距离
    public float maxDistance = 20;                  //最大视距
    public float minDistance = 2.5f;                //最小视距
    public FloatEvent OnDistance = new FloatEvent();//根据距离调整阴影面积，解决界面上下浮动问题
    public float xSpeed = 250.0f;                   //X方向旋转速度
    public float ySpeed = 120.0f;                   //Y方向旋转速度
    public float yMinLimit = -20;                   //最小y
    public float yMaxLimit = 80;                    //最大y
    public float zoomRate = 20;                     //平移速度
    public float zoomRate_Mobile = 1;               //平移速度
    public float rotationDampening = 0.25f;         //旋转阻尼
    public bool CanInteraction = true;              //是否可以互动
    private bool mEnable = true;                    //是否可以交互
    private float targetDistance;                   //旋转视距
    private float spring = 3;                       //弹簧系数
    private bool lockDistance = false;              //锁死视距
    private bool moveEnable = true;                 //限制移动
    public bool canOperate = true;
    private bool isLightTrack = true;
    public bool canScale = true;
    public bool canRotate = true;

    /// <summary>
    /// float.MinValue marks "no previous sample" for GetMouseMoveDelta.
    /// </summary>
    private float previousMouseX = float.MinValue;//鼠标手指x
    private float previousMouseY = float.MinValue;//鼠标手指y

    private Quaternion rotation;//旋转四元数
    private Vector3 position;   //位置向量
    private float orignTargetHeight = 0;//初始化高度
    private float orignX;   //初始化x 
    private float orignY;   //初始化y 
    private float orignDistance;//缩放零界值
    public bool canArea;
    /// <summary>
    /// Margins read by CheckArea: x from the left, y from the right, z from the top and w from the
    /// bottom, in pixels.
    /// </summary>
    private Vector4 moveRectV4 = Vector4.zero; //操作区域（除此区域 无法操作）
    private bool isMobile;
    [SerializeField]
    private Transform sunLight;//平行光
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;

    void Awake()
    {
        isMobile = true;
        canOperate = false;
    }

    void Start()
    {

    }

    /// <summary>
    /// 设置 操作区域
    /// </summary>
    /// <param name="v4"></param>
    public void SetRect(Vector4 v4)
    {
        moveRectV4 = v4;
    }

    public void DoStart(bool b = false, bool canSca = true, bool canRot = false)
    {
        psCatched = false;


        // The height is recorded only the first time, while it is still 0, so later calls keep the
        // first value.
        if (orignTargetHeight == 0)
        {
            orignTargetHeight = targetHeight;//让界面先显示出来SC调整高
        }
        Vector3 angles = transform.eulerAngles;
        orignX = x = angles.y;
        // DeltaAngle turns Unity's 0–360 pitch into a signed angle. Example: 350 becomes −10,
        // which fits the yMinLimit/yMaxLimit clamp.
        orignY = y = Mathf.DeltaAngle(0f, angles.x);


        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
        // targetDistance starts at the current distance so a later lock lerps from a known value.
        targetDistance = distance;
        canOperate = b;
        canScale = canSca;
        canRotate = canRot;
    }
    /// <summary>
    /// 非脚本控制镜头情况下 将手动调整的镜头参数设为初始值
    /// </summary>
    public void StoreParamManu()
    {
        Vector3 angles = transform.eulerAngles;
        orignX = x = angles.y;
        orignY = y = Mathf.DeltaAngle(0f, angles.x);
        // This is the only place orignDistance is set, so ResetToOrign() restores distance 0 until
        // it has run.
        orignDistance = distance = Vector3.Distance(transform.position, target.position);
    }
    /// <summary>
    /// 重置坐标
    /// </summary>
    public void ResetToOrign()
    {
        x = orignX;
        y = orignY;
        distance = orignDistance;
    }
    public Vector4 GetOrign()
    {
        return new Vector4(x, y, distance, targetHeight);
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ResetToOrign(float _x, float _y, float dis, float _targetHeight)
    {
        x = _x;
        y = _y;
        distance = dis;
        targetHeight = _targetHeight;
    }

    /// <summary>
    /// 飞向目标点 飞入镜头目标点为物体的情况
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="distance"></param>
    public void MoveTargetTo(Vector3 pos, float distance)
    {
        // Tweens distance and target position over one second. MoveCamera still clamps the tweened
        // distance to [minDistance, maxDistance] each frame.
        DOTween.To(() =>
        {
            return this.distance;
        }
        , x =>
        {
            this.distance = x;
        }, distance, 1.0f);
        target.DOMove(pos, 1.0f);
    }
    public void MoveTargetTo(Transform transform, float distance = -1)
    {
        float dis = distance;
        if (dis < 0)
        {
            Vector3 size = transform.GetComponent<Collider>().bounds.size;
            // Without an explicit distance, uses twice the largest collider bounds dimension.
            // Example: size (1, 3, 2) gives 6. The transform must have a Collider.
            dis = Mathf.Max(Mathf.Max(size.x, size.y), size.z) * 2;
        }
        MoveTargetTo(transform.position, dis);
    }
    /// <summary>
    /// 闭合/解除 移动交互
    /// </summary>
    /// <param name="value"></param>
    public void SetMoveEnable(bool value)
    {
        moveEnable = value;
    }
    /// <summary>
    /// 开启/关闭 交互
    /// </summary>
    /// <param name="value"></param>
    public void SetEnable(bool value)
    {
        enable = value;
    }
    /// <summary>
    /// 界面管理 非实现
    /// </summary>
    public bool PanelOpen
    {
        set { mPanelIsOpen = value; }
    }
  
    public void SetDistances(float max, float min)
    {
        maxDistance = max;
        minDistance = min;
    }
    public void LockDistance(float theDistance, float theSpring)
    {
        // While locked, MoveCamera ignores pinch input and lerps toward targetDistance. It unlocks
        // by itself once within 0.01.
        targetDistance = theDistance;
        lockDistance = true;
        spring = theSpring;
    }
    public void UnLockDistance()
    {
        lockDistance = false;
    }
    public class FloatEvent : UnityEngine.Events.UnityEvent<float>
    {

    }
    public bool enable
    {
        get { return mEnable; }
        set { mEnable = value; }
    }
    public bool IsLightTrack
    {
        get { return this.isLightTrack; }
        set { isLightTrack = value; }
    }
    /// <summary>
    /// 是否是放大手势
    /// </summary>
    /// <param name="oP1"></param>
    /// <param name="oP2"></param>
    /// <param name="nP1"></param>
    /// <param name="nP2"></param>
    /// <returns></returns>
    bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //函数传入上一次触点的位置与本次触点的位置计算出用户的手势
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        if (leng1 < leng2)
        {
            //放大手势
            return true;
        }
        else
        {
            //缩小手势
            return false;
        }
    }
    /// <summary>
    /// 交互镜头核心方法
    /// </summary>
    void LateUpdate()
    {
        if (!canOperate) { return; }//the function is cancle
        // Recomputed every frame, so mouse input is used whenever no finger is down.
        isMobile = Input.touchCount > 0;

        //缩放模式
        if (!target) { return; }
        if (!mEnable) { return; }
        if (!CheckArea()) { return; }

        //旋转
        if (canRotate)
        {
            // A false result ends the frame before zoom and light tracking, including the
            // ease-back case and the UI case.
            if (!RotateCamera())
            {
                return;
            }
            // Rotation runs before MoveCamera because MoveCamera places the camera from the
            // rotation set here.
            if (!psCatched)
            {
                defaultPosition = transform.position;
                defaultRotation = rotation;
                psCatched = true;
            }
        }
        //缩放
        if (canScale)
        {
            // Reset each frame before MoveCamera, so the pan flag holds only for the frame in
            // which two fingers moved the same way.
            twoFingerPan = false;
            MoveCamera();
        }

        if (isLightTrack)
        {
            if (sunLight == null) { return; }
            Vector3 lightLocalRotation = sunLight.transform.localRotation.eulerAngles;
            // Light yaw follows the camera's local yaw minus 20 degrees, while its pitch and roll
            // are kept.
            lightLocalRotation.y = this.transform.localRotation.eulerAngles.y - 20;
            sunLight.transform.localRotation = Quaternion.Euler(lightLocalRotation);
        }

    }
    /// <summary>
    /// 检查操作区域
    /// </summary>
    /// <returns></returns>
    private bool CheckArea()
    {
        if (!canArea) { return true; }
        Vector2 position;
        // With canArea on and no touches, input such as the mouse always passes. Only the first
        // touch is tested. Example: a 1080-wide screen with margins (0, 100, 200, 50) accepts x in
        // [0, 980] and y in [50, height − 200].
        if (Input.touchCount == 0) { return true; }
        position = Input.touches[0].position;
        if (position.x <= (Screen.width - moveRectV4.y) && position.x >= moveRectV4.x
           && position.y <= (Screen.height - moveRectV4.z) && position.y >= moveRectV4.w)
        {
            return true;
        }
        return false;
    }

    private bool twoFingerPan = false;
    private void MoveCamera()
    {
        //如果需要锁死镜头
        if (lockDistance)
        {
            // Each frame covers the fraction deltaTime × spring of the remaining gap, so the
            // approach slows near the target.
            distance = Mathf.Lerp(distance, targetDistance, Time.deltaTime * spring);
            if (Mathf.Abs(distance - targetDistance) < 0.01f)
            {
                lockDistance = false;
            }
        }
        //否则手指缩放
        else
        {
            if (isMobile && Input.touchCount > 1)//屏幕双触点缩放
            {
                if ((Input.GetTouch(0).phase == TouchPhase.Moved) ||
                   (Input.GetTouch(1).phase == TouchPhase.Moved))//不用重复判断双指幅度
                {
                    Vector2 tP1 = Input.touches[0].position;
                    Vector2 tP2 = Input.touches[1].position;
                    Vector2 posD1 = Input.touches[0].deltaPosition;
                    Vector2 posD2 = Input.touches[1].deltaPosition;
                    float d = Vector2.Dot(posD1, posD2);
                    // A non-positive dot product means the fingers moved in opposing directions,
                    // which is treated as a pinch.
                    if (d <= 0)//方向不同
                    {
                        // Uses the x delta of the finger further right and the y delta of the
                        // finger higher up, so spreading gives a positive sum and moves the camera
                        // closer. Example: +20 and +10 with zoomRate_Mobile 1 reduce distance by
                        // 0.03.
                        float gap_delat = (tP1.x > tP2.x) ? posD1.x : posD2.x;
                        gap_delat += (tP1.y > tP2.y) ? posD1.y : posD2.y;
                        gap_delat = gap_delat * zoomRate_Mobile * 0.001f;
                        distance -= gap_delat;
                        twoFingerPan = false;
                    }
                    else if (d > 0)
                    {
                        twoFingerPan = true;//控制双指平移模式
                    }

                }
            }

        }

        //限制最大与最小的距离
        distance = Mathf.Clamp(distance, minDistance, maxDistance);
        // Equals target minus forward × distance, raised by targetHeight. Example: target at the
        // origin, camera facing +Z, distance 4 and height 0.1 put the camera at (0, 0.1, −4).
        position = target.position - (transform.rotation * Vector3.forward * distance + new Vector3(0, -targetHeight, 0));
        transform.position = position;

        // Listeners receive the clamped distance every frame the camera is positioned.
        OnDistance.Invoke(distance);


    }
    /// <summary>
    /// 旋转镜头
    /// </summary>
    /// <returns></returns>
    private bool RotateCamera()
    {
        if (!CanInteraction)
        {
            // When interaction is off, the camera eases back at 3 × deltaTime toward the pose
            // stored on the first rotation frame. It then resyncs x and y so that it continues
            // from there once interaction resumes.
            transform.position = Vector3.Slerp(transform.position, defaultPosition, Time.deltaTime * 3f);
            transform.rotation = Quaternion.Slerp(transform.rotation, defaultRotation, Time.deltaTime * 3f);
            Vector3 angles = transform.eulerAngles;
            x = angles.y;
            y = Mathf.DeltaAngle(0f, angles.x);
            CanInteraction = false;
            return false;
        }
        //屏幕交互检查
        if (Input.GetMouseButton(0) && UnityEngine.EventSystems.EventSystem.current != null && (Input.touchCount > 0 ? UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) : UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()))
        {
            if (mPanelIsOpen)
            {
                return false;
            }
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                return false;
            }
        }
        //移动模型方式交互
        if (moveEnable)
        {
            float dx = 0; float dy = 0;
            if (isMobile)//屏幕单触点拖动
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        // Touch deltas are raw pixels, scaled only by rotationDampening. Example:
                        // a 20 px drag turns the camera 5 degrees.
                        dx = Input.touches[0].deltaPosition.x;
                        dy = Input.touches[0].deltaPosition.y;
                    }
                }
            }
            else
            {
                if (Input.GetMouseButton(0))
                {
                    Vector2 delat = GetMouseMoveDelta();
                    // Mouse deltas are scaled by speed × 0.02. Example: a 50 px drag gives 5 from
                    // GetMouseMoveDelta, then 5 × 250 × 0.02 = 25, and 25 × 0.25 = 6.25 degrees of
                    // yaw.
                    dx = delat.x * xSpeed * 0.02f;
                    dy = delat.y * ySpeed * 0.02f;
                }
            }

            x += dx * rotationDampening;
            // Subtracted, so dragging upward lowers the pitch.
            y -= dy * rotationDampening;

        }


        // 要修复的角度
        y = ClampAngle(y, yMinLimit, yMaxLimit);

        //Update the current rotation z  
        rotation = Quaternion.Euler(y, x, 0);
        transform.rotation = rotation;
        return true;
    }

    /// <summary>
    /// 平移镜头
    /// </summary>
    private void PanCamera()
    {
        // The target copies the camera's rotation so that the Space.Self translate below moves
        // along screen-aligned axes.
        target.rotation = transform.rotation;
        Vector3 eulerAngles = target.eulerAngles;
        eulerAngles.y = transform.eulerAngles.y;
        target.eulerAngles = eulerAngles;
        float deltaX = 0; float deltaY = 0;


        if (isMobile && twoFingerPan)
        {
            if ((Input.touchCount >= 1))
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {

                    // Pan steps grow with distance. Example: at distance 5, a 10 px touch drag
                    // moves the target 0.1 units.
                    deltaX = -Input.touches[0].deltaPosition.x * 0.002f * distance;
                    deltaY = -Input.touches[0].deltaPosition.y * 0.002f * distance;
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(1))
            {
                deltaX = -Input.GetAxis("Mouse X") * 0.03f * distance;
                deltaY = -Input.GetAxis("Mouse Y") * 0.03f * distance;
            }
        }

        if (deltaX != 0 || deltaY != 0)
        {
            Vector3 delta = new Vector3();
            delta.x = deltaX;
            delta.y = deltaY;
            delta.z = 0;
            target.Translate(delta, Space.Self);
        }
    }

    /// <summary>
    /// Wraps at most once by 360 before clamping. Example: −370 becomes −10, which is then clamped
    /// to [min, max].
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    public Vector2 GetMouseMoveDelta()
    {
        float deltaX = 0f;
        float deltaY = 0f;
        // The press frame only records the position and returns zero, so the first held frame
        // measures from the press point.
        if (Input.GetMouseButtonDown(0))
        {
            previousMouseX = Input.mousePosition.x;
            previousMouseY = Input.mousePosition.y;
        }
        else if (Input.GetMouseButton(0))
        {
            if (previousMouseX == float.MinValue)
            {
                previousMouseX = Input.mousePosition.x;
            }
            if (previousMouseY == float.MinValue)
            {
                previousMouseY = Input.mousePosition.y;
            }
            deltaX = Input.mousePosition.x - previousMouseX;
            deltaY = Input.mousePosition.y - previousMouseY;
            previousMouseX = Input.mousePosition.x;
            previousMouseY = Input.mousePosition.y;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            previousMouseX = float.MinValue;
            previousMouseY = float.MinValue;
        }

        //缩放
        deltaX = deltaX / 10;
        deltaY = deltaY / 10;
        //设置最大位移
        if (Mathf.Abs(deltaX) > 10)
        {
            deltaX = 0;
        }
        if (Mathf.Abs(deltaY) > 10)
        {
            deltaY = 0;
        }
        return new Vector2(deltaX, deltaY);
    }
}
