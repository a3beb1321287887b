// Stand-in for the Poly2Mesh library (a flat polygon in 3D to a triangle mesh), written from the
// callers in src/: the outline is triangulated by ear clipping on its own plane, and the
// triangles keep the outline's winding, so the face is the side it runs clockwise from.
using System.Collections.Generic;
using UnityEngine;

public static class Poly2Mesh
{
    public class Polygon
    {
        public List<Vector3> outside = new List<Vector3>();
    }

    public static Mesh CreateMesh(Polygon polygon)
    {
        var mesh = new Mesh();
        mesh.vertices = polygon.outside.ToArray();
        mesh.triangles = Triangulate(polygon.outside).ToArray();
        mesh.RecalculateNormals();
        return mesh;
    }

    // A GameObject with a MeshFilter holding the polygon's mesh and a MeshRenderer.
    public static GameObject CreateGameObject(Polygon polygon, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = CreateMesh(polygon);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    // Triangle indices into points, each triangle running the same way round as the outline.
    // Collinear and repeated points are dropped without a triangle.
    internal static List<int> Triangulate(IList<Vector3> points)
    {
        var tris = new List<int>();
        int n = points.Count;
        if (n < 3) return tris;

        // Newell's normal, then a basis on the plane in which the outline runs counterclockwise.
        Vector3 normal = Vector3.zero;
        for (int i = 0; i < n; i++) normal += Vector3.Cross(points[i], points[(i + 1) % n]);
        if (normal.sqrMagnitude == 0f) return tris;
        normal.Normalize();
        Vector3 u = Vector3.Cross(normal, Mathf.Abs(normal.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
        Vector3 w = Vector3.Cross(normal, u);
        var p = new Vector2[n];
        double area = 0;
        for (int i = 0; i < n; i++) p[i] = new Vector2(Vector3.Dot(points[i], u), Vector3.Dot(points[i], w));
        for (int i = 0; i < n; i++) area += (double)p[i].x * p[(i + 1) % n].y - (double)p[(i + 1) % n].x * p[i].y;
        if (area < 0)
            for (int i = 0; i < n; i++) p[i].y = -p[i].y;

        var idx = new List<int>();
        for (int i = 0; i < n; i++) idx.Add(i);
        float eps = 1e-9f * (float)System.Math.Abs(area);
        while (idx.Count > 2)
        {
            int m = idx.Count, ear = -1, flat = -1;
            for (int k = 0; k < m && ear < 0; k++)
            {
                int a = idx[(k + m - 1) % m], b = idx[k], c = idx[(k + 1) % m];
                float turn = Cross(p[b] - p[a], p[c] - p[b]);
                if (turn <= eps)
                {
                    if (flat < 0 && turn >= -eps) flat = k;
                    continue;
                }
                bool blocked = false;
                foreach (int o in idx)
                    if (o != a && o != b && o != c && p[o] != p[a] && p[o] != p[b] && p[o] != p[c]
                        && InTriangle(p[o], p[a], p[b], p[c]))
                    {
                        blocked = true;
                        break;
                    }
                if (!blocked) ear = k;
            }
            if (ear >= 0)
            {
                tris.Add(idx[(ear + m - 1) % m]);
                tris.Add(idx[ear]);
                tris.Add(idx[(ear + 1) % m]);
                idx.RemoveAt(ear);
            }
            else if (flat >= 0) idx.RemoveAt(flat);
            else break; // a self-crossing outline: what is left stays open
        }
        return tris;
    }

    static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

    // Inside or on the edge of the counterclockwise triangle abc.
    static bool InTriangle(Vector2 q, Vector2 a, Vector2 b, Vector2 c)
    {
        return Cross(b - a, q - a) >= 0f && Cross(c - b, q - b) >= 0f && Cross(a - c, q - c) >= 0f;
    }
}
