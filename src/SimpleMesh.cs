/*
 * Holds a point list plus the object's renderer and filter, and hands mesh building from those
 * points to MeshUtils.BuildSimpleMesh with an optional normal flip.
 */
using System.Collections.Generic;
using UnityEngine;


//一局顶点拼接点的多边形工具类
public class SimpleMesh : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();

    [HideInInspector]
    public MeshRenderer myRenderer;

    [HideInInspector]
    public MeshFilter meshFilter;

    [HideInInspector]
    public MeshCollider meshCollider;

    void Start()
    {
        Init();
    }
    public void Init()
    {
        // Only the renderer and filter are cached here; meshCollider is not filled.
        myRenderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
    }

    /// <summary>
    /// 构建Mesh
    /// </summary>
    /// <param name="reverseNormal"></param>
    public void BuildMesh(bool reverseNormal)
    {
        MeshUtils.BuildSimpleMesh(this, reverseNormal);
    }

    //清除函数
    public void Clear()
    {
        // meshFilter must be set by Init first; Clear empties the mesh in place and also drops the
        // points.
        if (meshFilter.mesh != null)
            meshFilter.mesh.Clear();
        points.Clear();
    }
}
