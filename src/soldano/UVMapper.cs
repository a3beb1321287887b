using UnityEngine;

namespace soldano
{
    // Box UV mapping of the room parts' meshes.
    public static class UVMapper
    {
        /// <summary>
        /// Gives every vertex the UV of a box projection in world space: along the axis its normal
        /// points most along, the other two world coordinates become the UV (one unit a metre),
        /// so the texture runs on across neighbouring walls and floors at one scale.
        /// </summary>
        public static void BoxUV(Mesh mesh, Transform tran)
        {
            Vector3[] vertices = mesh.vertices;
            Vector3[] normals = mesh.normals;
            if (normals.Length != vertices.Length)
            {
                mesh.RecalculateNormals();
                normals = mesh.normals;
            }

            Vector2[] uv = new Vector2[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 p = tran.TransformPoint(vertices[i]);
                Vector3 n = tran.TransformDirection(normals[i]);
                float x = Mathf.Abs(n.x), y = Mathf.Abs(n.y), z = Mathf.Abs(n.z);
                if (x >= y && x >= z)
                    uv[i] = new Vector2(p.z, p.y);
                else if (y >= z)
                    uv[i] = new Vector2(p.x, p.z);
                else
                    uv[i] = new Vector2(p.x, p.y);
            }
            mesh.uv = uv;
        }
    }
}
