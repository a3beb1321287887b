// Stand-in for UnityEngine.SpatialTracking's TrackedPoseDriver, written from the callers in src/.
// While enabled it moves its transform, every frame, to the device camera's pose (UnityStub.Device),
// relative to the parent (the session origin).
namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        void Update()
        {
            transform.localPosition = UnityStub.Device.CameraPose.position;
            transform.localRotation = UnityStub.Device.CameraPose.rotation;
        }
    }
}
