/*
 * Drives a first-person walk-through from two on-screen joysticks and taps. OnEnable subscribes
 * handlers to the movement and direction sticks and switches the camera manager to first-person
 * view. The handlers only set flags and vectors, and Update reads them each frame to move the
 * controller's transform. While either stick is held, the RigidbodyFirstPersonController is
 * disabled so it does not act against the manual translation and rotation; it is turned back on
 * once both sticks are released. A tap on the direction stick casts a ray onto the floor layer and
 * tweens the player to the hit point, unless a direction drag ended less than 0.1 seconds earlier.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class UI_JoystickPanel : X_UIBase
{
    public const string UIName = "ui_joystick";

    public MyJoyStick mMovementJoyStick;

    public MyJoyStick mDirectionJoyStick;

    public Button returnSceneOpBtn;

    public Button sharePanoramaBtn;

    /// <summary>
    /// Found in Init as the parent controller of the FPS camera; while it is null, Update does
    /// nothing.
    /// </summary>
    public RigidbodyFirstPersonController mRfps;

    /// <summary>
    /// Replaced in Init by the camera manager's FPS camera when one exists, and used for pitch, tap
    /// raycasts and panorama capture.
    /// </summary>
    public Camera rFpsCamera;

    /// <summary>
    /// 移动输入
    /// </summary>
    private bool isMovementInput = false;

    /// <summary>
    /// 方向输入
    /// </summary>
    private bool isDirectionInput = false;

    /// <summary>
    /// 移动向量
    /// </summary>
    private Vector3 vecMovement;

    /// <summary>
    /// 方向偏移量
    /// </summary>
    private Vector3 vecDirection;

    /// <summary>
    /// 时间延迟
    /// </summary>
    [Space(10)]
    public float sensitivity = 0.6f;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float sensitivityMove = 1;

    private Ray clickRay;

    private RaycastHit hitInfo;

    /// <summary>
    /// 唤醒角色
    /// </summary>
    private bool canAwake = true;

    /// <summary>
    /// Init runs only after base.Start, so the base panel setup is complete before the controller
    /// is looked up.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Init();
        TransfromMgr.Instance.ClearHighGlow();
    }

    /// <summary>
    /// Looks up the FPS rig and sets its local height, then places the camera at the selected
    /// room's roaming position if one is stored.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (CameraMgr.Instance.camera3D_FPS_Cam != null)
        {
            rFpsCamera = CameraMgr.Instance.camera3D_FPS_Cam;
            if (rFpsCamera.GetComponentInParent<RigidbodyFirstPersonController>() != null)
            {
                mRfps = rFpsCamera.GetComponentInParent<RigidbodyFirstPersonController>();
                // Only y is changed, so the rig keeps its local x and z but always starts 0.1
                // units up in its parent.
                Vector3 fpsChildLocalOffset = mRfps.transform.localPosition;
                fpsChildLocalOffset.y = 0.1f;
                mRfps.transform.localPosition = fpsChildLocalOffset;
            }
        }

        model_sample_room _data = Graphic3DHelper.Instance.selectSampleRoomData;
        if (_data != null)
        {
            if (_data.roaming_position.IsValid())
            {
                CameraMgr.Instance.InitFpsPos(VectorEx.ToVector3(_data.roaming_position));
            }
        }
    }

    private void Update()
    {
        if (mRfps == null)
        {
            return;
        }
        // The controller is switched off only while a stick is held. It is switched on again only
        // once both flags are false, so the two sticks never toggle it against each other.
        if (isMovementInput || isDirectionInput)
        {
            if (mRfps.enabled)
            {
                mRfps.enabled = false;
            }
        }
        else
        {
            if (!mRfps.enabled)
            {
                mRfps.enabled = true;
            }
        }

        if (isMovementInput == true)
        {
            // Translate works in the controller's local space, so stick up means walk forward. For
            // example, with stick (0, 1), ForwardSpeed 4, sensitivityMove 1 and deltaTime 0.02,
            // the player moves 0.08 units forward that frame.
            mRfps.transform.Translate(vecMovement * mRfps.movementSettings.ForwardSpeed * sensitivityMove * Time.deltaTime);
        }
    }

    private void OnMovementStart(MyJoyStick sender, Vector2 position)
    {
        isMovementInput = true;
    }

    private void OnMovementing(MyJoyStick sender, Vector2 position)
    {
        // The stick's x maps to sideways motion and its y maps to forward motion; height stays 0.
        vecMovement = new Vector3(position.x, 0, position.y);
    }

    private void OnMovementEnd(MyJoyStick sender)
    {
        // Mouse look is reset before the flag clears, so the controller resumes from the pose the
        // sticks left.
        mRfps.ResetMouseLook();
        isMovementInput = false;
    }

    private void OnDirChangeStart(MyJoyStick sender, Vector2 position)
    {
        isDirectionInput = true;
    }

    /// <summary>
    /// Keeps canAwake false for 0.1 seconds after a drag ends, so that releasing a drag is not also
    /// taken as a tap-to-move.
    /// </summary>
    private IEnumerator TimeAwake()
    {
        canAwake = false;
        yield return new WaitForSeconds(0.1f);
        canAwake = true;
    }

    private void OnDirChanging(MyJoyStick sender, Vector2 position)
    {
        vecDirection = position;
        // Stick y pitches the camera and stick x yaws the body, both scaled by deltaTime. For
        // example, x = 30 at deltaTime 0.02 lowers the yaw by 0.6 degrees.
        rFpsCamera.transform.localEulerAngles += new Vector3(position.y, 0, 0) * Time.deltaTime;
        mRfps.transform.localEulerAngles -= new Vector3(0, position.x, 0) * Time.deltaTime;
    }

    private void OnClickHandler(UnityEngine.EventSystems.PointerEventData p)
    {
        if (canAwake)
        {
            Debug.Log("mDirectionJoyStick.OnClickHandler += OnClickHandler;....." + p.pressPosition);
            // The ray is built from the current pointer position, not from the press position that
            // is logged.
            clickRay = rFpsCamera.ScreenPointToRay(Input.mousePosition);
            // Only hits within 500 units on the floor layer mask start a move.
            if (Physics.Raycast(clickRay, out hitInfo, 500, (int)PublicManager.Instance.layerMaskFloor3d))
            {
                GameObject effectObj = Instantiate(Resources.Load("Click") as GameObject);
                effectObj.transform.position = hitInfo.point;
                effectObj.transform.localScale = Vector3.one;

                // The target keeps the player's current height, so the 2-second DOMove tween
                // travels only horizontally.
                Vector3 hitPoint = new Vector3(hitInfo.point.x, mRfps.transform.position.y, hitInfo.point.z);
                mRfps.transform.DOMove(hitPoint, 2);
            }
        }
    }

    private void OnDirChangeEnd(MyJoyStick sender)
    {
        isDirectionInput = false;
        Debug.Log("1222222222222222222222222222222211....");
        StartCoroutine(TimeAwake());
    }

    private void thumbBtnOnPointDown(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Every subscription here is mirrored in OnDisable. Without that, enabling the panel again
        // would add the handlers twice.
        mMovementJoyStick.OnStartJoystickMovement += OnMovementStart;
        mMovementJoyStick.OnJoystickMovement += OnMovementing;
        mMovementJoyStick.OnEndJoystickMovement += OnMovementEnd;

        mDirectionJoyStick.OnStartJoystickMovement += OnDirChangeStart;
        mDirectionJoyStick.OnJoystickMovement += OnDirChanging;
        mDirectionJoyStick.OnEndJoystickMovement += OnDirChangeEnd;
        mDirectionJoyStick.OnClickHandler += OnClickHandler;

        // This listener is a lambda, so OnDisable removes it with RemoveAllListeners rather than
        // by reference.
        returnSceneOpBtn.onClick.AddListener(() =>
        {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();
        });

        sharePanoramaBtn.onClick.AddListener(SharePanorama);

        // These calls pass false flags to the low, overlap and popup hierarchies. OnDisable does
        // not reverse them.
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.low, false, false, null);
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.overlap, false, false, null);
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.popup, false, false, null);
        CameraMgr.Instance.SwitchToFps();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
        mMovementJoyStick.OnStartJoystickMovement -= OnMovementStart;
        mMovementJoyStick.OnJoystickMovement -= OnMovementing;
        mMovementJoyStick.OnEndJoystickMovement -= OnMovementEnd;

        mDirectionJoyStick.OnStartJoystickMovement -= OnDirChangeStart;
        mDirectionJoyStick.OnJoystickMovement -= OnDirChanging;
        mDirectionJoyStick.OnEndJoystickMovement -= OnDirChangeEnd;
        mDirectionJoyStick.OnClickHandler -= OnClickHandler;

        returnSceneOpBtn.onClick.RemoveAllListeners();
        sharePanoramaBtn.onClick.RemoveListener(SharePanorama);
    }

    private void SharePanorama()
    {
        // The capture uses the FPS camera's transform, so the panorama is taken from the player's
        // current viewpoint.
        SaveCubeMap.Creat(Graphic3DHelper.Instance.selectSampleData, sharePanoramaBtn, rFpsCamera.transform);
    }
}
