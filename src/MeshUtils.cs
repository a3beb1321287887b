using UnityEngine;

/// <summary>
/// Mesh building helpers.
/// </summary>
public static class MeshUtils
{
    /// <summary>
    /// Fills the SimpleMesh's filter with the flat polygon of its points (in order, local space),
    /// facing the side the outline runs clockwise from; reverseNormal turns it to face the other
    /// side. The collider, if it has one, gets the same mesh.
    /// </summary>
    public static void BuildSimpleMesh(SimpleMesh simpleMesh, bool reverseNormal)
    {
        Poly2Mesh.Polygon polygon = new Poly2Mesh.Polygon();
        polygon.outside.AddRange(simpleMesh.points);
        Mesh mesh = Poly2Mesh.CreateMesh(polygon);
        if (reverseNormal)
        {
            int[] triangles = mesh.triangles;
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int t = triangles[i + 1];
                triangles[i + 1] = triangles[i + 2];
                triangles[i + 2] = t;
            }
            mesh.triangles = triangles;
            mesh.RecalculateNormals();
        }
        simpleMesh.meshFilter.mesh = mesh;
        if (simpleMesh.meshCollider != null)
        {
            simpleMesh.meshCollider.sharedMesh = mesh;
        }
    }
}
