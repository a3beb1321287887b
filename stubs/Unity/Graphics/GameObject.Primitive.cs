// Stand-in for UnityEngine's GameObject.CreatePrimitive, written from the callers in src/ (a cube only).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Cube = 3 }

    public partial class GameObject
    {
        static Material defaultMaterial;
        static Mesh cube;

        // A unit cube at the origin with a MeshFilter, a MeshRenderer and a BoxCollider, as in Unity.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = cube ?? (cube = CubeMesh());
            go.AddComponent<MeshRenderer>().sharedMaterial = defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" });
            go.AddComponent<BoxCollider>();
            return go;
        }

        // A unit cube centred on the origin (also the plain asset format's `mesh`). Four vertices per face, so each face keeps its own normal; wound clockwise seen from outside.
        internal static Mesh CubeMesh()
        {
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var tris = new List<int>();
            foreach (var n in new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back })
            {
                Vector3 v = n.y != 0 ? Vector3.forward : Vector3.up;
                Vector3 u = Vector3.Cross(n, v), c = n * 0.5f;
                int k = verts.Count;
                verts.AddRange(new[] { c - (u + v) * 0.5f, c + (v - u) * 0.5f, c + (u + v) * 0.5f, c + (u - v) * 0.5f });
                uvs.AddRange(new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) });
                tris.AddRange(new[] { k, k + 1, k + 2, k, k + 2, k + 3 });
            }
            var mesh = new Mesh { name = "Cube", vertices = verts.ToArray(), uv = uvs.ToArray(), triangles = tris.ToArray() };
            mesh.RecalculateNormals();
            return mesh;
        }
    }
}
