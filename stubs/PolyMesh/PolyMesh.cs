// Stand-in for the PolyMesh component (a flat mesh built from key points in the XY plane),
// written from the callers in src/: Build triangulates the outline through the Poly2Mesh
// stand-in and puts the mesh, facing -z (towards a camera looking along +z), in the MeshFilter.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class PolyMesh : MonoBehaviour
{
    // The outline in local coordinates, in order.
    public List<Vector3> keyPoints = new List<Vector3>();

    public void Clear()
    {
        keyPoints.Clear();
    }

    public void Build()
    {
        var filter = GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;
        if (mesh == null) filter.sharedMesh = mesh = new Mesh { name = "PolyMesh" };
        mesh.Clear();
        List<int> tris = Poly2Mesh.Triangulate(keyPoints);
        for (int i = 0; i + 2 < tris.Count; i += 3)
        {
            Vector3 a = keyPoints[tris[i]];
            if (Vector3.Cross(keyPoints[tris[i + 1]] - a, keyPoints[tris[i + 2]] - a).z > 0f)
                (tris[i + 1], tris[i + 2]) = (tris[i + 2], tris[i + 1]);
        }
        mesh.vertices = keyPoints.ToArray();
        mesh.triangles = tris.ToArray();
        mesh.RecalculateNormals();
    }
}
