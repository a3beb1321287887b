using UnityEngine;

namespace soldano
{
    /// <summary>
    /// Shared constants for the house model. The layer names must exist in the project's layer
    /// settings, or LayerMask.NameToLayer returns -1.
    /// </summary>
    public class HouseData : MonoBehaviour
    {
        #region Property
        /// <summary>
        /// 踢脚线
        /// </summary>
        public const float Width = 0.13f;
        /// <summary>
        /// 接近墙面开孔
        /// </summary>
        public const float Weight = 120.0f;
        /// <summary>
        /// 地板最大高度
        /// </summary>
        public const float Height = 2.8f;
        /// <summary>
        /// 接近地板开孔
        /// </summary>
        public const float Unit = 1.0f;
        /// <summary>
        /// 开孔长度 
        /// </summary>
        public const float Unit0 = 0.1f;
        /// <summary>
        /// 超出口单位
        /// </summary>
        public const float Unit1 = 0.01f;
        /// <summary>
        /// 超出厨房单位
        /// </summary>
        public const float Unit2 = 1000.0f;
        /// <summary>
        /// 踢脚线上踢脚线宽度
        /// </summary>
        public const float KickingLineWidth = 0.02f;
        /// <summary>
        /// 踢脚线高度
        /// </summary>
        public const float KickingLineHeight = 0.12f;
        /// <summary>
        /// 墙面预设材质
        /// </summary>
        public const string WallMaterial = "Apartment/mat/Wall/wall_b001";
        /// <summary>
        /// 地面预设材质
        /// </summary>
        public const string MaterialFloor = "Apartment/mat/Floor/floor_b001";
        /// <summary>
        /// 天花板预设材质
        /// </summary>
        public const string RoofMaterial = "Apartment/mat/Ceil/ceil_001";
        /// <summary>
        /// 顶部高度
        /// </summary>
        public const float CeilingHeigt = 0.1f;
        /// <summary>
        /// 网格偏移量
        /// </summary>
        public const int MeshOffsetTexture = 2;       
        /// <summary>
        /// 墙层
        /// </summary>
        public const string LayerWall = "3DObject_Wall";
        /// <summary>
        /// 地板层
        /// </summary>
        public const string LayerFloor = "3DObject_Floor";
        /// <summary>
        /// 天花板层
        /// </summary>
        public const string LayerRoof = "3DObject_roof2";
        /// <summary>
        /// 墙
        /// </summary>
        public const string NameWall = "wall";
        /// <summary>
        /// 地面
        /// </summary>
        public const string NameFloor = "Floor";
        /// <summary>
        /// 天花板
        /// </summary>
        public const string NameRoof = "Roof";
        #endregion
    }
}
