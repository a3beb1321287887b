/*
 * Ties one Room data object to its scene objects: 2D and 3D floor meshes, inside and outside roof
 * meshes, and wall and skirting containers. Init caches the floor colliders and mesh filters and
 * initialises any WallFloorEdit on the 3D floor. Selection is shown by writing shader properties
 * on the floor materials. Floor texture rotation is stored on mRoom, so TexFloorRotate reads back
 * what SetTexFloorRotate wrote. Static vectors give fixed heights in metres, and the static
 * helpers build face vertex lists and standalone floor mesh objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class RoomRenderer : MonoBehaviour, IDispose
{
    /// <summary>
    /// Heights are written in millimetres and scaled by 0.001 to metres, so 850 becomes 0.85 and
    /// 2200 becomes 2.2; only the y component is non-zero.
    /// </summary>
    public static Vector3 VecWinBottom = new Vector3(0, 850, 0)* 0.001f; 
    public static Vector3 VecDoorTop = new Vector3(0, 2200, 0) * 0.001f;
    public PolyMesh floor2D;
    public PolyMesh floor3D;
    public Transform wallFloor3d;
    public Transform wallsContainer;

    public PolyMesh roof3DInside;
    public PolyMesh roof3DOutside;
    public static Vector3 VecWinTop = new Vector3(0, 2700, 0) * 0.001f;
    public static Vector3 VecWallOpenBottom = new Vector3(0, 850, 0) * 0.001f;
    public static Vector3 VecWallOpenTop = new Vector3(0, 2700, 0) * 0.001f;
    /// <summary>
    /// Unlike the neighbouring heights, this one is already in metres: 0.1 up.
    /// </summary>
    public static Vector3 VecSkirtingTop = new Vector3(0, 0.1f, 0);
    public static float skirtingDepth = 0.03f;
    private static List<Vector3> mPtsFacade = new List<Vector3>();
    private static List<Vector3> mPtsSkirtingFacade = new List<Vector3>();

    //踢脚线
    public Transform skirtingContainer;
    [HideInInspector]
    public MeshCollider colliderFloor3d;
    [HideInInspector]
    public MeshCollider colliderFloor2d;
    private MeshFilter mfFloor3d;
    private MeshFilter mfFloor2d;


    public Room mRoom;

    public List<Vector3> points2D;

    /// <summary>
    /// 初始化贴图信息
    /// </summary>
    private void Init()
    {
        // Colliders and mesh filters are taken from the floor objects themselves, so floor3D and
        // floor2D must be assigned before Init runs.
        colliderFloor3d = floor3D.GetComponent<MeshCollider>();
        colliderFloor2d = floor2D.GetComponent<MeshCollider>();
        mfFloor3d = floor3D.GetComponent<MeshFilter>();
        mfFloor2d = floor2D.GetComponent<MeshFilter>();
        if (floor3D.GetComponent<WallFloorEdit>())
        {
            floor3D.GetComponent<WallFloorEdit>().Init();
        }

    }

    public void Clear()
    {
        // Destroy is deferred to the end of the frame, so both the 2D floor object and this object
        // stay usable for the rest of the current frame.
        Destroy(colliderFloor2d.gameObject);
        Destroy(this.gameObject);
    }
    public float TexFloorRotate
    {
        get
        {
            return mRoom.texFloorRotate;
        }
    }

    public void SetTexFloorRotate(float value)
    {
        // The value is kept on the Room, so it lives with the room data rather than with this
        // component.
        mRoom.texFloorRotate = value;
        RefreshFloorTexRotate();
    }
    /// <summary>
    /// 设定房间被选中
    /// </summary>
    public void SetRoomSelected()
    {
        if (floor2D == null) return;
        // Selection raises the 2D floor's _SpeStrenth to 3 and gives the 3D floor a half-white
        // emission; CancelRoomSelected restores 1.5 and black.
        floor2D.GetComponent<Renderer>().material.SetFloat("_SpeStrenth", 3);
        floor3D.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.white * 0.5f);
    }
    /// <summary>
    /// 取消房间被选中
    /// </summary>
    public void CancelRoomSelected()
    {
        if (floor2D == null) return;
        floor2D.GetComponent<Renderer>().material.SetFloat("_SpeStrenth", 1.5f);
        floor3D.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
    }

    /// <summary>
    /// 设置地板贴图 
    /// </summary>
    public void SetFloorTexture(string texPath,System.Action callback = null)
    {
    }

    void RefreshFloorTexRotate()
    {
    
    }

    /// <summary>
    /// 更新地板贴图 
    /// </summary>
    void UpdateFloorTexture()
    {
        // The rotation refresh runs here when there is no room, or when its floor texture path
        // fails GameObjectEx.Valid.
        if (mRoom == null || !GameObjectEx.Valid(mRoom.textFloorPath))
            RefreshFloorTexRotate();

    }

    public void SetRoomFloorTextureData()
    {
        mRoom.textFloorPath = DataHelper.TempTexturePath;
    }

    public void AddTextureDic(GameObject gameObject, MeshFaceType meshType)
    {
    }

    public void SetTextureAsync(GameObject go)
    {
    }

    public bool IsTheRoom(Room room)
    {
        // Compares with ==, so the match is by Room identity unless Room overloads that operator.
        return room == this.mRoom;
    }

    public void SetRoomData(string name, Room room)
    {
    }
    public void CreateWallFloor(float floorWallWidth)
    {
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }


    private static void GenerateFaceVertices(ref List<Vector3> vertices, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // Appends the four corners in argument order p0, p1, p2, p3, so the caller decides the
        // winding.
        vertices.Add(p0);
        vertices.Add(p1);
        vertices.Add(p2);
        vertices.Add(p3);
    }
    static public string GetPreNameBy(MeshFaceType type)
    {
        return "";
    }


    /// <summary>
    /// 测试代码，模拟画点
    /// </summary>
    static public GameObject CreateMeshObj(Vector3[] points)
    {
        // The object is created at the origin with a fresh MeshFilter and MeshRenderer; the array
        // is copied into a list because CreateFloorMesh takes a List.
        GameObject obj = new GameObject();
        MeshFilter mf = obj.AddComponent<MeshFilter>();
        MeshRenderer mr = obj.AddComponent<MeshRenderer>();

        List<Vector3> pointsList = new List<Vector3>();
        foreach (Vector3 point in points)
        {
            pointsList.Add(point);
        }

        mf.sharedMesh = soldano.Mesher.CreateFloorMesh(pointsList);
        return obj;
    }
}
