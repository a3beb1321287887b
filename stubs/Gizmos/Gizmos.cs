// Stand-in for the runtime gizmo drawing library (namespace zaltevan), written from the callers
// in src/. It is a renderer and nothing is drawn in the stand-in world, so the calls do nothing.
using UnityEngine;

namespace zaltevan
{
    public static class Gizmos
    {
        public static void DrawLine(Vector3 a, Vector3 b, Color color) { }

        // The wire box of a BoxCollider (center and size in local space) at position, scaled by
        // scale and turned to the given up and forward.
        public static void DrawColliderBox(Vector3 position, Vector3 center, Vector3 size, Vector3 scale,
            Vector3 up, Vector3 forward, Color color) { }
    }
}
