// The device that the AR stand-ins answer for: where it is held and what the AR session finds.
// Not part of Unity; the host (player, tests) may change it.
using UnityEngine;

namespace UnityStub
{
    public static class Device
    {
        // Pose of the phone camera in session space: held 1.5 m above the floor, tilted 45° down.
        public static Pose CameraPose = new Pose(new Vector3(0f, 1.5f, 0f), Quaternion.Euler(45f, 0f, 0f));
        // The one detected plane: the floor at y = 0 in session space, a square this wide, centred
        // on the session origin.
        public static float FloorSize = 8f;
        // Seconds from enabling the session until it tracks and has found the floor.
        public static float TrackingDelay = 0.5f;
        // Whether the device supports AR, and whether its user grants the camera permission; the
        // player's `device` command turns them off.
        public static bool ArSupported = true;
        public static bool CameraGranted = true;
    }
}
