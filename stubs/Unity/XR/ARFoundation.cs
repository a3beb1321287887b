// Stand-in for UnityEngine.XR.ARFoundation, written from the callers in src/. It answers as a
// supported device would (one without AR, UnityStub.Device.ArSupported off, reports Unsupported): the session reaches SessionTracking and finds one horizontal plane, the
// floor at y = 0 of session space (see UnityStub.Device), which raycasts hit with real ray math
// from the AR camera; camera frames arrive with no CPU image.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.XR.ARSubsystems;

namespace UnityEngine.XR.ARFoundation
{
    public enum ARSessionState
    {
        None = 0,
        Unsupported = 1,
        CheckingAvailability = 2,
        NeedsInstall = 3,
        Installing = 4,
        Ready = 5,
        SessionInitializing = 6,
        SessionTracking = 7
    }

    public class ARSession : MonoBehaviour
    {
        public static ARSessionState state { get; private set; }
        float enabledAt;

        // The check takes a frame; it ends in Ready, or Unsupported on a device without AR.
        public static IEnumerator CheckAvailability()
        {
            if (state != ARSessionState.None)
                yield break;
            state = ARSessionState.CheckingAvailability;
            yield return null;
            if (state == ARSessionState.CheckingAvailability)
                state = UnityStub.Device.ArSupported ? ARSessionState.Ready : ARSessionState.Unsupported;
        }

        void OnEnable()
        {
            state = UnityStub.Device.ArSupported ? ARSessionState.SessionInitializing : ARSessionState.Unsupported;
            enabledAt = Time.time;
        }

        void Update()
        {
            if (state == ARSessionState.SessionInitializing && Time.time - enabledAt >= UnityStub.Device.TrackingDelay)
                state = ARSessionState.SessionTracking;
        }

        void OnDisable() => state = ARSessionState.Ready;
    }

    public class ARSessionOrigin : MonoBehaviour
    {
        // Detected trackables live under this child, created on first use as Unity does in Awake.
        public Transform trackablesParent
        {
            get
            {
                var t = transform.Find("Trackables");
                if (t == null)
                {
                    t = new GameObject("Trackables").transform;
                    t.SetParent(transform, false);
                }
                return t;
            }
        }

        internal Camera ArCamera
        {
            get
            {
                var cam = GetComponentInChildren<Camera>();
                return cam ? cam : Camera.main;
            }
        }
    }

    public struct ARRaycastHit
    {
        public Pose pose { get; }

        internal ARRaycastHit(Pose pose) => this.pose = pose;
    }

    public class ARRaycastManager : MonoBehaviour
    {
        // Casts the AR camera's ray through the screen point at the floor plane. The floor counts as a
        // plane within its polygon/bounds and as covered by feature points inside its square; as an
        // infinite plane it is hit anywhere. Hits come back in world space.
        public bool Raycast(Vector2 screenPoint, List<ARRaycastHit> hitResults, TrackableType trackableTypes = TrackableType.All)
        {
            hitResults.Clear();
            if (!isActiveAndEnabled || ARSession.state != ARSessionState.SessionTracking)
                return false;
            var origin = GetComponent<ARSessionOrigin>();
            if (!origin)
                origin = GetComponentInParent<ARSessionOrigin>();
            var cam = origin ? origin.ArCamera : Camera.main;
            if (!cam)
                return false;

            Ray ray = cam.ScreenPointToRay(screenPoint);
            Transform space = origin ? origin.transform : null;
            Vector3 o = space ? space.InverseTransformPoint(ray.origin) : ray.origin;
            Vector3 d = (space ? space.InverseTransformPoint(ray.origin + ray.direction) : ray.origin + ray.direction) - o;
            // The plane faces up: only rays from above going down reach it.
            if (o.y <= 0f || d.y >= 0f)
                return false;
            Vector3 p = o + d * (-o.y / d.y);

            float half = UnityStub.Device.FloorSize * 0.5f;
            bool onFloor = Mathf.Abs(p.x) <= half && Mathf.Abs(p.z) <= half;
            var found = onFloor ? TrackableType.Planes | TrackableType.FeaturePoint : TrackableType.PlaneWithinInfinity;
            if ((trackableTypes & found) == TrackableType.None)
                return false;

            var pose = space ? new Pose(space.TransformPoint(p), space.rotation) : new Pose(p, Quaternion.identity);
            hitResults.Add(new ARRaycastHit(pose));
            return true;
        }
    }

    public class ARInputManager : MonoBehaviour
    {
        public XRInputSubsystem subsystem { get; private set; }

        void OnEnable()
        {
            if (subsystem == null)
                subsystem = new XRInputSubsystem();
            subsystem.Start();
        }

        void OnDisable() => subsystem?.Stop();
    }

    public struct ARCameraFrameEventArgs
    {
    }

    public class ARCameraManager : MonoBehaviour
    {
        public event Action<ARCameraFrameEventArgs> frameReceived;

        // A frame arrives every engine frame while the session tracks.
        void Update()
        {
            if (ARSession.state == ARSessionState.SessionTracking)
                frameReceived?.Invoke(new ARCameraFrameEventArgs());
        }

        // The stand-in camera hands out no CPU image.
        public bool TryGetLatestImage(out XRCameraImage image)
        {
            image = default;
            return false;
        }
    }

    public class ARCameraBackground : MonoBehaviour
    {
        public bool useCustomMaterial { get; set; }
        public Material customMaterial { get; set; }
    }
}
