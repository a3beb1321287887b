// Stand-in for UnityEngine's Collider, BoxCollider and MeshCollider, written from the callers in src/:
// ray tests (a box in its transform's space, a mesh triangle by triangle in world space, back faces
// not hit, as PhysX does), world bounds and closest points.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world axis-aligned bounds; empty while the collider is disabled or its object inactive.
        public Bounds bounds => enabled && gameObject != null && gameObject.activeInHierarchy ? WorldBounds() : default;
        internal abstract Bounds WorldBounds();

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Max(b.min, Vector3.Min(b.max, position));
        }
        public virtual Vector3 ClosestPoint(Vector3 position) => ClosestPointOnBounds(position);

        // Tests this collider alone, whatever its layer.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || ray.direction == Vector3.zero || !Cast(ray, out float t, out Vector3 n) || t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n / n.magnitude, distance = t, collider = this };
            return true;
        }
        internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);

        // The world AABB of a local box under a matrix.
        internal static Bounds Transformed(Matrix4x4 m, Vector3 center, Vector3 extents)
        {
            var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
                b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(corner, extents)));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds() => Transformed(transform.localToWorldMatrix, center, size * 0.5f);

        // The nearest point on or in the oriented box; a point inside is its own answer.
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position), min = center - size * 0.5f, max = center + size * 0.5f;
            return transform.TransformPoint(Vector3.Max(min, Vector3.Min(max, p)));
        }

        // Slab test in local space: the local direction is the world unit direction mapped, so the
        // ray parameter stays the world distance.
        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                if (t2 < far) far = t2;
            }
            // Missed, behind, or starting inside the box.
            if (axis < 0 || near > far || near < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1f : 1f;
            distance = near;
            normal = toLocal.transpose.MultiplyVector(n);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] Mesh mesh;
        [SerializeField] bool meshSet;

        // Unset, it takes the MeshFilter's mesh, as one added at run time does.
        public Mesh sharedMesh
        {
            get
            {
                if (!meshSet && gameObject != null)
                {
                    mesh = GetComponent<MeshFilter>()?.sharedMesh;
                    meshSet = mesh != null;
                }
                return mesh;
            }
            set { mesh = value; meshSet = true; }
        }

        internal override Bounds WorldBounds()
        {
            Mesh m = sharedMesh;
            if (m == null) return new Bounds(transform.position, Vector3.zero);
            return Transformed(transform.localToWorldMatrix, m.bounds.center, m.bounds.extents);
        }

        // The nearest front-facing triangle (clockwise seen from the front, Unity's winding).
        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            Mesh m = sharedMesh;
            if (m == null) return false;
            Matrix4x4 toWorld = transform.localToWorldMatrix;
            Vector3[] v = m.vertices;
            for (int i = 0; i < v.Length; i++) v[i] = toWorld.MultiplyPoint3x4(v[i]);
            int[] tri = m.triangles;
            Vector3 dir = ray.direction;
            bool hit = false;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 n = Vector3.Cross(e1, e2);
                if (Vector3.Dot(n, dir) >= 0f) continue;
                // Moller-Trumbore.
                Vector3 p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f) continue;
                float inv = 1f / det;
                Vector3 s = ray.origin - a;
                float u = Vector3.Dot(s, p) * inv;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(dir, q) * inv;
                if (w < 0f || u + w > 1f) continue;
                float t = Vector3.Dot(e2, q) * inv;
                if (t < 0f || t >= distance) continue;
                distance = t;
                normal = n;
                hit = true;
            }
            return hit;
        }
    }
}
