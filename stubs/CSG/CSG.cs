// Stand-in for the CSG library's Subtract (cut one mesh with another), written from the callers
// in src/, which cut door and window holes in the wall planes with a box. Every triangle of lhs
// is split by the planes of rhs's faces, and the parts that lie inside rhs are dropped, so rhs
// is taken as a convex solid (the callers' box) and lhs as a surface (the single-sided wall
// plane): no faces of rhs are added.
using System.Collections.Generic;
using UnityEngine;

namespace zaltevan_CSG
{
    public static class CSG
    {
        const float Epsilon = 1e-5f;

        struct Vert
        {
            public Vector3 pos, normal;
            public Vector2 uv;

            public static Vert Lerp(Vert a, Vert b, float t) => new Vert
            {
                pos = Vector3.Lerp(a.pos, b.pos, t),
                normal = Vector3.Lerp(a.normal, b.normal, t).normalized,
                uv = Vector2.Lerp(a.uv, b.uv, t)
            };
        }

        // The new mesh is in lhs's local space, with its normals and uv carried over (split
        // points take interpolated ones). The two flags are accepted and not used.
        public static Mesh Subtract(GameObject lhs, GameObject rhs, bool flag0, bool flag1)
        {
            Mesh a = lhs.GetComponent<MeshFilter>().sharedMesh, b = rhs.GetComponent<MeshFilter>().sharedMesh;
            Matrix4x4 aToWorld = lhs.transform.localToWorldMatrix, bToWorld = rhs.transform.localToWorldMatrix;
            Matrix4x4 toLocal = lhs.transform.worldToLocalMatrix;

            // rhs's face planes in world space, normals pointing out (clockwise front faces).
            var planes = new List<(Vector3 n, float d)>();
            Vector3[] bv = b.vertices;
            int[] bt = b.triangles;
            for (int i = 0; i + 2 < bt.Length; i += 3)
            {
                Vector3 p0 = bToWorld.MultiplyPoint3x4(bv[bt[i]]);
                Vector3 n = Vector3.Cross(bToWorld.MultiplyPoint3x4(bv[bt[i + 1]]) - p0,
                    bToWorld.MultiplyPoint3x4(bv[bt[i + 2]]) - p0);
                if (n.sqrMagnitude == 0f) continue;
                n.Normalize();
                planes.Add((n, Vector3.Dot(n, p0)));
            }

            Vector3[] av = a.vertices, an = a.normals;
            Vector2[] auv = a.uv;
            int[] at = a.triangles;
            var outVerts = new List<Vector3>();
            var outNormals = new List<Vector3>();
            var outUv = new List<Vector2>();
            var outTris = new List<int>();
            for (int i = 0; i + 2 < at.Length; i += 3)
            {
                var poly = new List<Vert>();
                for (int k = 0; k < 3; k++)
                {
                    int j = at[i + k];
                    poly.Add(new Vert
                    {
                        pos = aToWorld.MultiplyPoint3x4(av[j]),
                        normal = j < an.Length ? aToWorld.MultiplyVector(an[j]).normalized : Vector3.zero,
                        uv = j < auv.Length ? auv[j] : Vector2.zero
                    });
                }
                // What lies in front of a plane is outside rhs and kept; the rest goes on to the
                // next plane, and what is behind them all is inside rhs.
                foreach (var (n, d) in planes)
                {
                    Split(poly, n, d, out List<Vert> front, out List<Vert> back);
                    if (front.Count >= 3) Emit(front, toLocal, outVerts, outNormals, outUv, outTris);
                    poly = back;
                    if (poly.Count < 3) break;
                }
            }

            var mesh = new Mesh { name = a.name };
            mesh.vertices = outVerts.ToArray();
            if (auv.Length > 0) mesh.uv = outUv.ToArray();
            mesh.triangles = outTris.ToArray();
            if (an.Length > 0) mesh.normals = outNormals.ToArray();
            else mesh.RecalculateNormals();
            return mesh;
        }

        // Splits a convex polygon by the plane Dot(n, p) == d. A polygon with no point in front
        // (one lying in the plane too) is all behind; points on the plane go to both parts.
        static void Split(List<Vert> poly, Vector3 n, float d, out List<Vert> front, out List<Vert> back)
        {
            front = new List<Vert>();
            back = new List<Vert>();
            var side = new int[poly.Count];
            bool anyFront = false, anyBack = false;
            for (int i = 0; i < poly.Count; i++)
            {
                float dist = Vector3.Dot(n, poly[i].pos) - d;
                side[i] = dist > Epsilon ? 1 : dist < -Epsilon ? -1 : 0;
                anyFront |= side[i] > 0;
                anyBack |= side[i] < 0;
            }
            if (!anyFront) { back = poly; return; }
            if (!anyBack) { front = poly; return; }
            for (int i = 0; i < poly.Count; i++)
            {
                int j = (i + 1) % poly.Count;
                if (side[i] >= 0) front.Add(poly[i]);
                if (side[i] <= 0) back.Add(poly[i]);
                if (side[i] * side[j] < 0)
                {
                    float di = Vector3.Dot(n, poly[i].pos) - d, dj = Vector3.Dot(n, poly[j].pos) - d;
                    Vert m = Vert.Lerp(poly[i], poly[j], di / (di - dj));
                    front.Add(m);
                    back.Add(m);
                }
            }
        }

        // A convex polygon as a fan, back in lhs's local space.
        static void Emit(List<Vert> poly, Matrix4x4 toLocal, List<Vector3> verts, List<Vector3> normals,
            List<Vector2> uv, List<int> tris)
        {
            int first = verts.Count;
            foreach (Vert v in poly)
            {
                verts.Add(toLocal.MultiplyPoint3x4(v.pos));
                normals.Add(toLocal.MultiplyVector(v.normal).normalized);
                uv.Add(v.uv);
            }
            for (int k = 1; k + 1 < poly.Count; k++)
            {
                tris.Add(first);
                tris.Add(first + k);
                tris.Add(first + k + 1);
            }
        }
    }
}
