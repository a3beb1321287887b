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
        // The virtual axes ("Horizontal", "Vertical") are the engine's input axes.
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    // The walker: while enabled it moves its Rigidbody's transform along its own axes by the move
    // input (the "Horizontal" and "Vertical" axes); src also moves the transform from the joystick.
    [RequireComponent(typeof(Rigidbody))]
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

        void FixedUpdate()
        {
            var input = new Vector2(CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical"));
            if (input.sqrMagnitude > 0f)
                GetComponent<Rigidbody>().transform.position += (transform.right * input.x + transform.forward * input.y) * movementSettings.ForwardSpeed * Time.fixedDeltaTime;
        }
    }
}
