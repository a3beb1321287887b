// Stand-in for Unity's Standard Assets (cross-platform input and the rigidbody first-person
// controller), written from the callers in src/.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        // No virtual buttons are set up and the player feeds no named buttons, so none is ever
        // pressed.
        public static bool GetButtonDown(string name) => false;
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    // The controller does not move itself here: src moves its transform from the joystick.
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        public class MovementSettings
        {
            public float ForwardSpeed = 8.0f;
        }

        public MovementSettings movementSettings = new MovementSettings();

        // Standard Assets' mouse look keeps target rotations to return to; this controller keeps
        // none (it never turns the view itself), so there is nothing to reset.
        public void ResetMouseLook() { }
    }
}
