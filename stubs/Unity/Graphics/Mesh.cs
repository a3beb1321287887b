// Stand-in for UnityEngine.Mesh, written from the callers in src/ and the other stand-ins: the vertex
// data and per-submesh triangles, with bounds and normals computed as Unity does. The array
// properties hand out and take copies, as Unity's do.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        [SerializeField] Vector3[] verts = new Vector3[0];
        [SerializeField] Vector3[] norms = new Vector3[0];
        [SerializeField] Vector2[] uvs = new Vector2[0];
        [SerializeField] Color[] cols = new Color[0];
        [SerializeField] List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Mesh() { name = ""; }

        public Bounds bounds { get; set; }
        public Vector3[] vertices { get => Copy(verts); set { verts = Copy(value); RecalculateBounds(); } }
        public Vector3[] normals { get => Copy(norms); set => norms = Copy(value); }
        public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
        public Color[] colors { get => Copy(cols); set => cols = Copy(value); }

        // All submeshes' triangles in a row; setting them leaves one submesh.
        public int[] triangles
        {
            get => subMeshes.SelectMany(t => t).ToArray();
            set
            {
                subMeshes = new List<int[]> { Copy(value) };
                RecalculateBounds();
            }
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshes[submesh] = Copy(triangles);
            RecalculateBounds();
        }
        public void SetTriangles(List<int> triangles, int submesh) => SetTriangles(triangles.ToArray(), submesh);

        public void Clear()
        {
            verts = new Vector3[0];
            norms = new Vector3[0];
            uvs = new Vector2[0];
            cols = new Color[0];
            subMeshes = new List<int[]> { new int[0] };
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        // Each vertex gets the normalized sum of the (area-weighted) normals of its triangles;
        // vertices are not merged by position, so split vertices keep hard edges.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var tri in subMeshes)
                for (int i = 0; i + 2 < tri.Length; i += 3)
                {
                    Vector3 a = verts[tri[i]];
                    Vector3 face = Vector3.Cross(verts[tri[i + 1]] - a, verts[tri[i + 2]] - a);
                    n[tri[i]] += face;
                    n[tri[i + 1]] += face;
                    n[tri[i + 2]] += face;
                }
            for (int i = 0; i < n.Length; i++)
            {
                float m = n[i].magnitude;
                if (m > 0f) n[i] /= m;
            }
            norms = n;
        }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
    }
}
