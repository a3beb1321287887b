/*
 * Holds shared constants and resolves layer names into layer indices and one-bit layer masks,
 * once, in Awake; other components read the results from the singleton. Texture dictionary keys
 * are formed by adding the offsets to texture ids, as the inline notes describe. Other code, such
 * as the camera's ground raycast through layerMaskGround, depends on these fields, so Awake must
 * have run before they are read.
 */
using UnityEngine;

public class PublicManager : X_SingletonMonoBehaviour<PublicManager>
{
    //存放贴图 key值
    public const int WALL_FLOOR_MATERIAL = 32000;
    public const int BASEBOARD_MATERIAL = 31000;
    public const int MATERIAL = 30000;//从绿材系统的贴图
    public const int BUMP_TEX_START_IN_DIC = 10000;//贴图的凹凸贴图 id +10000 在dic里

    public const int BASEBOARD_START_IN_DIC = 20000;//相应贴图 id + 20000 在dic里
    public const int BASEBOARD_BUMP_START_IN_IDC = 21000;//相应的凹凸贴图 id + 21000 在dic里
    public const int WALL_FLOOR_LINE_IN_DIC = 22000;
    public const int WALL_FLOOR_LINE_BUMP_START_IN_IDC = 23000;

    //需要使用的相关的层级 名字
    //墙体层级名称
    public const string LAYER_NAME_WALL_3D = "3DObject_Wall";
    public const string LAYER_NAME_OBJECT_3D_FURNITURE = "3DObject_Furniture";//家具层名
    public const string LAYER_NAME_GROUND = "Ground";
    public const string LAYER_NAME_FLOOR_2D_OBJECT = "2DObject_Floor";
    public const string LAYER_NAME_FLOOR_3D_OBJECT = "3DObject_Floor";
    public const string LAYER_NAME_BASEBOARD = "Baseboard";
    public const string LAYER_NAME_WALL_FLOOR = "WallFloor";
    //AR_RayPlane
    public const string LAYER_NAME_AR_RAY_PLANE = "AR_RayPlane";
    public const string LAYER_NAME_ROOF = "3DObject_roof2";//3DObject_roof2
    public const string LAYER_NAME_DEFAULT = "Default";
    public const string LAYER_NAME_ResourceAnimation = "ResourceAnimation";
    public const string LAYER_NAME_UI = "UI";

    //特殊线条名
    public const string QIANG_BIAN_XIAN = "墙边线";

    //特殊物体名
    public const string PIN_ZHUAN_TOOLS = "拼砖工具";


    /// <summary>
    /// Layer indices come from LayerMask.NameToLayer, which returns -1 for a name the project does
    /// not define.
    /// </summary>
    [HideInInspector] public int Layer_Default;
    [HideInInspector] public int Layer_UI;
    [HideInInspector] public int Layer_Wall3d;
    [HideInInspector] public int Layer_floor3d;
    [HideInInspector] public int Layer_baseboard;
    [HideInInspector] public int Layer_furniture;

    
    /// <summary>
    /// Each mask sets the bit of a single layer; raycasts given an empty mask hit nothing.
    /// </summary>
    [HideInInspector] public LayerMask layerMaskFurniture;

    [HideInInspector] public LayerMask layerMaskGround;

    [HideInInspector] public LayerMask layerMaskFloor2d;

    [HideInInspector] public LayerMask layerMaskFloor3d;

    [HideInInspector] public LayerMask layerMaskWall3d;

    [HideInInspector] public LayerMask layerMaskBaseboard;

    [HideInInspector] public LayerMask layerMaskWallFloor;

    [HideInInspector] public LayerMask layerMaskResourceAnimation;

    [HideInInspector] public int Layer_Roof;

    [HideInInspector] public LayerMask layerMaskAR_RayPalne;

    

    public override void Awake()
    {
        base.Awake();

        Layer_Default = LayerMask.NameToLayer(LAYER_NAME_DEFAULT);
        Layer_Wall3d = LayerMask.NameToLayer(LAYER_NAME_WALL_3D);
        Layer_floor3d = LayerMask.NameToLayer(LAYER_NAME_FLOOR_3D_OBJECT);
        Layer_baseboard = LayerMask.NameToLayer(LAYER_NAME_BASEBOARD);
        // Unlike the other Layer_ fields, this one stores the mask value 1 << index rather than
        // the index itself.
        Layer_Roof = (int)NameToLayerMask(LAYER_NAME_ROOF);

        Layer_furniture = LayerMask.NameToLayer(LAYER_NAME_OBJECT_3D_FURNITURE);


        layerMaskFurniture = NameToLayerMask(LAYER_NAME_OBJECT_3D_FURNITURE);

        layerMaskGround = NameToLayerMask(LAYER_NAME_GROUND);

        layerMaskFloor2d = NameToLayerMask(LAYER_NAME_FLOOR_2D_OBJECT);

        layerMaskFloor3d = NameToLayerMask(LAYER_NAME_FLOOR_3D_OBJECT);

        layerMaskWall3d = NameToLayerMask(LAYER_NAME_WALL_3D);

        layerMaskBaseboard = NameToLayerMask(LAYER_NAME_BASEBOARD);

        layerMaskWallFloor = NameToLayerMask(LAYER_NAME_WALL_FLOOR);

        layerMaskAR_RayPalne = NameToLayerMask(LAYER_NAME_AR_RAY_PLANE);

        layerMaskResourceAnimation = NameToLayerMask(LAYER_NAME_ResourceAnimation);

        Layer_UI = LayerMask.NameToLayer(LAYER_NAME_UI);
    }


    /// <summary>
    /// 根据层级名字得到对应层级标志
    /// </summary>
    /// <param name="layerName"></param>
    /// <returns></returns>
    public LayerMask NameToLayerMask(string layerName)
    {
        // The mask bit comes from the index, e.g. layer 8 gives 1 << 8 = 256.
        int value = 0;
        int layerValue = LayerMask.NameToLayer(layerName);

        // A missing layer (-1) gives an empty mask.
        if (layerValue >= 0)
        {
            value |= (1 << layerValue);
        }

        return (LayerMask)value;
    }

}
