/*
 * Drives the real AR view, using the AR camera and the session origin and raycast manager found in
 * its children, and exposes raycasts from screen points. While isPlaneTo is set, Update keeps
 * ARMgr.arRgT at the screen center, taking its height from an AR raycast and its x and z from a
 * physics raycast, then turns it to face the camera. SetTrueFalse switches the AR camera's
 * components on or off together, setting AR_CameraImage the opposite way. SetARSS starts or stops
 * the input subsystem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SpatialTracking;
using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;

public class AR_True : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all instances and can be cleared from elsewhere to freeze arRgT
    /// in place.
    /// </summary>
    public static bool isPlaneTo = true;
    public ARInputManager arI;
    public Material androidArMat;
    public Material iosArMat;
    public Camera cam;
    private ARSessionOrigin m_SessionOrigin;
    [Space(10)]
    public TrackableType trackableType = TrackableType.FeaturePoint;
    ARRaycastManager m_RaycastManager;
    private Vector2 centerPos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    public Ontrans OnCenterTrans = new Ontrans();
    float _h = float.MaxValue;
    Vector3 gt;
    private bool SetCamTransed;
    private void Awake()
    {
        m_SessionOrigin = GetComponentInChildren<ARSessionOrigin>();
        m_RaycastManager = GetComponentInChildren<ARRaycastManager>();
    }
    void Start()
    {
        SetARShowMat();
    }

    private void OnEnable()
    {

    }
    private void OnDisable()
    {
    }
    private void Update()
    {
        if (isPlaneTo)
        {
            if (ARMgr.arRgT)
            {
                float h = RayHeight(centerPos);
                gt = ARMgr.arRgT.localPosition;
                // PositiveInfinity is RayHeight's no-hit value; on a miss the previous height is
                // kept.
                if (h != float.PositiveInfinity)
                {
                    gt.y = h;
                    ARMgr.arRgT.localPosition = gt;
                }
                Vector3 vH = RayX(centerPos);
                if (vH.x != float.PositiveInfinity && vH.z != float.PositiveInfinity)
                {
                    gt.x = vH.x;
                    gt.z = vH.z;
                    ARMgr.arRgT.localPosition = gt;
                }
                // After LookAt the pitch is zeroed, so the target only turns around its vertical
                // axis.
                ARMgr.arRgT.LookAt(cam.transform);
                var eul = ARMgr.arRgT.transform.localRotation.eulerAngles;
                eul.x = 0;
                ARMgr.arRgT.transform.localRotation = Quaternion.Euler(eul);
            }
        }
    }
    public void SetTrueFalse(bool b)
    {
        cam.enabled = b;
        cam.GetComponent<TrackedPoseDriver>().enabled = b;
        cam.GetComponent<ARCameraBackground>().enabled = b;
        cam.GetComponent<PostProcessLayer>().enabled = b;
        cam.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>().enabled = b;
        cam.GetComponent<HighlightingSystem.HighlightingRenderer>().enabled = b;
        // AR_CameraImage runs only while the AR camera is off.
        GetComponent<AR_CameraImage>().enabled = !b;
    }
    public void SetARSS(bool b)
    {
        if (arI.subsystem != null)
        {
            if (b)
            {
                arI.subsystem.Start();
            }
            else
            {
                arI.subsystem.Stop();
            }
        }
    }
    public void SetTrans()
    {
        if (ARMgr.arRgT)
        {
            // The localPosition writes in Update are then relative to trackablesParent.
            ARMgr.arRgT.parent = m_SessionOrigin.trackablesParent;
        }
    }
    void SetARShowMat()
    {
        cam.GetComponent<ARCameraBackground>().useCustomMaterial = true;
        // ARCameraBackground then renders with androidArMat instead of its default material.
        cam.GetComponent<ARCameraBackground>().customMaterial = androidArMat;
    }

    public void OCCamTrans(bool b=true)
    {

    }

    public Trans Ray(Vector3 pos)
    {
        List<ARRaycastHit> hits = new List<ARRaycastHit>();
        // Only the first hit is used; with no hit the result is null.
        if (m_RaycastManager.Raycast(pos, hits, trackableType))
        {
            ARRaycastHit hit = hits[0];
            Pose pose = hit.pose;
            return new Trans(pose.position, pose.rotation);
        }
        return null;
    }

    public float RayHeight(Vector3 pos)
    {
        List<ARRaycastHit> hits = new List<ARRaycastHit>();
        if (m_RaycastManager.Raycast(pos, hits, trackableType))
        {
            ARRaycastHit hit = hits[0];
            Pose pose = hit.pose;
            return pose.position.y;
        }
        return float.PositiveInfinity;
    }
    private Vector3 RayX(Vector3 pos)
    {
        RaycastHit hit = new RaycastHit();
        // Casts up to 500 units and hits only colliders on the AR_RayPlane layer; a miss returns
        // Vector3.positiveInfinity.
        if (Physics.Raycast(cam.ScreenPointToRay(pos), out hit, 500, 1 << LayerMask.NameToLayer("AR_RayPlane")))
        {
            return hit.point;
        }
        return Vector3.positiveInfinity;
    }
    /// <summary>
    /// Event type with a Trans argument, used for OnCenterTrans.
    /// </summary>
    public class Ontrans : UnityEvent<Trans>
    {
    }
}
