// Stand-in for UnityEngine.Physics and RaycastHit, written from the callers in src/: rays are tested
// against the enabled colliders on active objects whose layer is in the mask; triggers are hit
// (Unity's default), and a collider that holds the ray's origin is not. Each physics step sends the
// trigger messages; nothing else is simulated.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast".
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
            => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Hits(ray, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
            => RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        // Every collider hit, once each, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
            => Hits(ray, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();

        // The trigger contacts of the last physics step: (trigger, a Rigidbody's collider).
        static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();

        // Run by the engine after the scripts' FixedUpdate, as Unity's physics step: a Rigidbody's collider
        // whose bounds overlap an enabled trigger collider sends OnTriggerEnter, then OnTriggerStay each step,
        // and OnTriggerExit once they part, to the MonoBehaviours of both objects.
        internal static void SendTriggers()
        {
            var colliders = GameObject.all.Where(go => go && go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var body in colliders.Where(c => c.GetComponentInParent<Rigidbody>() != null))
                foreach (var trigger in colliders.Where(c => c.isTrigger && c != body && c.bounds.Intersects(body.bounds)))
                    now.Add((trigger, body));
            var before = touching;
            touching = now;
            foreach (var pair in now) Send(pair, before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            // A collider disabled, deactivated or destroyed leaves without a message.
            foreach (var pair in before.Where(p => !now.Contains(p) && colliders.Contains(p.trigger) && colliders.Contains(p.other)))
                Send(pair, "OnTriggerExit");
        }

        static void Send((Collider trigger, Collider other) pair, string message)
        {
            Send(pair.trigger, message, pair.other);
            Send(pair.other, message, pair.trigger);
        }

        static void Send(Collider to, string message, Collider other)
        {
            foreach (var mb in to.GetComponents<MonoBehaviour>())
                for (var t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    if (t.GetMethod(message, UnityStub.Engine.AnyInstance | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null) is MethodInfo m)
                    {
                        try { m.Invoke(mb, new object[] { other }); }
                        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                        break;
                    }
        }

        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c.enabled && c.Raycast(ray, out var hit, maxDistance)) yield return hit;
            }
        }
    }
}
