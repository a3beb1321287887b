/*
 * Builds a wall as a GameObject with one child mesh per face. A Wall either copies another Wall's
 * data or takes a centre line, corner angles, thickness and heights, from which Init gets face and
 * kicking-line outlines through Liner.RectCenterLineSide. CreateWallPlane and CreateKickingPlane
 * hand those outlines to Mesher, and the *Set methods, the only shown code that adds to AllPlanes,
 * collect WallPlane data objects there. Create must come last: it turns each collected plane into
 * a child WallPlane component, sorts them into the face lists and has Mesher cut holes. WallPlane
 * holds one face's data and builds its mesh by wType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;

namespace soldano
{
    public class Wall : RoomPart
    {
        public string wallName;
        public Vector3 StartPoint;
        public Vector3 EndPoint;
        public Vector3 Direction;
        public float Thickness = 0;
        public float Length = 0;
        /// <summary>
        /// Wall height; BottomPlaneSet and TopPlaneSet copy it into those planes.
        /// </summary>
        public float Height = 2.8f;
        public float KickingLineWidth = 0.012f;
        public float KickingLineHeight = 0.18f;
        private int hId;
        private bool isWD;
        public Material[] mats;
        /// <summary>
        /// Corner angles in degrees, x for the inner side and y for the outer side. When both are
        /// 180 at an end, that end gets a kicking-line cap.
        /// </summary>
        public Vector2 StartAngle;
        public Vector2 EndAngle;
        /// <summary>
        /// Face outlines at y = 0 set by Init. Only the angle-based Init sets the two kicking
        /// lines.
        /// </summary>
        public Line3 WallLineIn;
        public Line3 WallLineOut;
        public Line3 KickingLineIn;
        public Line3 KickingLineOut;


        /// <summary>
        /// Plane data collected by the *Set methods and consumed by Create.
        /// </summary>
        private List<WallPlane> AllPlanes = new List<WallPlane>();
        /// <summary>
        /// Holds every WallPlane component Create makes, in AllPlanes order; the typed lists below
        /// hold the same components grouped by face.
        /// </summary>
        public List<WallPlane> wallPlanes = new List<WallPlane>();
        /// <summary>
        /// These start as data objects; CreateInnerOrOutPlane replaces them with the built
        /// components.
        /// </summary>
        public WallPlane TopPlane = new WallPlane();
        public WallPlane BottomPlane = new WallPlane();
        public List<WallPlane> InsidePlane = new List<WallPlane>();
        public List<WallPlane> OutsidePlane = new List<WallPlane>();
        public List<WallPlane> StartPlane = new List<WallPlane>();
        public List<WallPlane> EndPlane = new List<WallPlane>();
        public List<WallPlane> KickingLinePlane = new List<WallPlane>();



        public List<RoomPart> RoomParts = new List<RoomPart>();

        /// <summary>
        /// 创建墙体 
        /// </summary>
        /// <returns>The wall.</returns>
        /// <param name="rBase">R base.</param>
        public static Wall CreateWall(RoomPart rBase)
        {
            // Copy path: Init(rBase) runs DoWall, then the same build order as the other overload.
            // If rBase is not a Wall, the as-cast gives null and DoWall throws a
            // NullReferenceException.
            GameObject go = new GameObject();
            go.AddComponent<Wall>().Init(rBase);
            // Named only after Init, because Init sets wallName.
            go.name = go.GetComponent<Wall>().wallName;
            // Outline steps run first, since they need the lines from Init; Create then builds
            // meshes from what they collected.
            go.GetComponent<Wall>().CreateWallPlane();
            go.GetComponent<Wall>().CreateKickingPlane();
            go.GetComponent<Wall>().Create(PartType.Wall);
            return go.GetComponent<Wall>();
        }
        /// <summary>
        /// 创建墙体 
        /// </summary>
        /// <returns>The wall.</returns>
        public static Wall CreateWall(long id, Vector3 start, Vector3 end, Vector2 startAngle, Vector2 endAngle, float thickness, float height, float kickingLineWidth = 0.02f, float kickingLineHeight = 0.12f)
        {
            // id becomes both ID and WallID, so the object is named "wall_" + id. Angles are in
            // degrees, inner side in x and outer side in y.
            GameObject go = new GameObject();
            go.AddComponent<Wall>().Init(start, end, startAngle, endAngle, thickness, height, kickingLineWidth, kickingLineHeight, id);
            go.name = go.GetComponent<Wall>().wallName;
            go.GetComponent<Wall>().CreateWallPlane();
            go.GetComponent<Wall>().CreateKickingPlane();
            go.GetComponent<Wall>().Create(PartType.Wall);
            return go.GetComponent<Wall>();
        }

        /// <summary>
        /// type is ignored. Nothing is cleared first, so calling Create again adds a second set of
        /// children and list entries.
        /// </summary>
        public override void Create(PartType type)
        {
            CreateInnerOrOutPlane(AllPlanes);
            CreateWallParts();
        }
        /// <summary>
        /// 创建墙体孔
        /// </summary>
        private void CreateWallParts()
        {
            Mesher.CreateHole(this, true, 0);
        }


        public override void Init(RoomPart rBase)
        {
            Wall tmpWall = rBase as Wall;
            DoWall(tmpWall);
        }

        /// <summary>
        /// Stores both arguments in the private fields of the same names.
        /// </summary>
        public void SetHolePlane(bool isWD, int hId)
        {
            this.isWD = isWD;
            this.hId = hId;
        }
        /// <summary>
        /// Shallow copy: the plane lists and the mats array are shared with the source wall, not
        /// duplicated. KickingLineHeight and the KickingLineIn and KickingLineOut lines are
        /// copied too.
        /// </summary>
        private void DoWall(Wall data)
        {
            // wallPlanes and RoomParts are not copied, and WallID and Layer keep their current
            // values.
            this.Type = PartType.Wall;
            this.wallName = data.wallName;
            this.StartPoint = data.StartPoint;
            this.EndPoint = data.EndPoint;
            this.Direction = data.Direction;
            this.RoomId = data.RoomId;
            this.ID = data.ID;
            this.Thickness = data.Thickness;
            this.Length = data.Length;
            this.Height = data.Height;
            this.KickingLineWidth = data.KickingLineWidth;
            this.KickingLineHeight = data.KickingLineHeight;
            this.mats = data.mats;
            this.TopPlane = data.TopPlane;
            this.BottomPlane = data.BottomPlane;
            this.InsidePlane = data.InsidePlane;
            this.OutsidePlane = data.OutsidePlane;
            this.StartPlane = data.StartPlane;
            this.EndPlane = data.EndPlane;
            this.AllPlanes = data.AllPlanes;
            this.StartAngle = data.StartAngle;
            this.EndAngle = data.EndAngle;
            this.WallLineIn = data.WallLineIn;
            this.WallLineOut = data.WallLineOut;
            this.KickingLineIn = data.KickingLineIn;
            this.KickingLineOut = data.KickingLineOut;
            this.KickingLinePlane = data.KickingLinePlane;
        }
        /// <summary>
        /// RoomId starts at -1, and the four lines are taken from RectCenterLineSide by index.
        /// </summary>
        public void Init(Vector3 start, Vector3 end,Vector2 startAngle, Vector2 endAngle, float thickness, float height, float kickingLineWidth, float kickingLineHeight, long id)
        {
            ID = id;
            WallID = id;
            RoomId = -1;
            StartPoint = start;
            EndPoint = end;
            StartAngle = startAngle;
            EndAngle = endAngle;
            Direction = end - start;
            Height = height;
            Thickness = thickness;
            KickingLineWidth = kickingLineWidth;
            KickingLineHeight = kickingLineHeight;
            wallName = "wall_" + WallID;
            Length = Vector3.Distance(start, end);
            Layer = HouseData.LayerWall;
            Line3[] wallLines =Liner.RectCenterLineSide(StartPoint, EndPoint, StartAngle, EndAngle, Thickness, KickingLineWidth);
            WallLineIn = wallLines[0];
            WallLineOut = wallLines[1];
            KickingLineIn = wallLines[2];
            KickingLineOut = wallLines[3];
        }
        /// <summary>
        /// Mitres against the neighbouring lines startline and endline. It sets only WallLineIn and
        /// WallLineOut, so Height, the kicking sizes, StartAngle, EndAngle and the kicking lines
        /// keep their current values for later steps.
        /// </summary>
        public void Init(Vector3 start, Vector3 end, Line3 startline,Line3 endline,float thickness, long id)
        {
            ID = id;
            WallID = id;
            RoomId = -1;
            StartPoint = start;
            EndPoint = end;
            Direction = end - start;
            Thickness = thickness;
            wallName = "wall_" + WallID;
            Length = Vector3.Distance(start, end);
            Layer = HouseData.LayerWall;
            Line3[] wallLines = Liner.RectCenterLineSide(StartPoint, EndPoint, startline,endline,Thickness);
            WallLineIn = wallLines[0];
            WallLineOut = wallLines[1];

        }

        /// <summary>
        /// Passes the four footprint corners to Mesher.WallPlaneSet, ordered by Mesher.SortList
        /// relative to StartPoint and EndPoint. It then stamps face types on whatever the typed
        /// lists and Top/BottomPlane hold at that moment.
        /// </summary>
        public void CreateWallPlane()
        {
            List<Vector3> vertices = new List<Vector3>();
            vertices.Add(WallLineIn.StartPoint);
            vertices.Add(WallLineIn.EndPoint);
            vertices.Add(WallLineOut.StartPoint);
            vertices.Add(WallLineOut.EndPoint);
            Mesher.WallPlaneSet(Mesher.SortList(vertices.ToList(), StartPoint, EndPoint).ToList(),this);
            SetPlaneType();
        }
        /// <summary>
        /// Each side strip is a quad between a face line and its kicking line, passed with false;
        /// end caps pass true. Both strips list the outer row end→start, then the inner row
        /// start→end, so they turn the same way.
        /// </summary>
        public void CreateKickingPlane()
        {
            List<Vector3> kickLineInside = new List<Vector3>();
            kickLineInside.Add(KickingLineIn.EndPoint);
            kickLineInside.Add(KickingLineIn.StartPoint);
            kickLineInside.Add(WallLineIn.StartPoint);
            kickLineInside.Add(WallLineIn.EndPoint);
            Mesher.KickingLinePlaneSet(kickLineInside.ToList(),this,false);

            List<Vector3> kickLineOutSide = new List<Vector3>();
            kickLineOutSide.Add(WallLineOut.EndPoint);
            kickLineOutSide.Add(WallLineOut.StartPoint);
            kickLineOutSide.Add(KickingLineOut.StartPoint);
            kickLineOutSide.Add(KickingLineOut.EndPoint);
            Mesher.KickingLinePlaneSet(kickLineOutSide, this,false);
            // Exact float tests: a cap is added only when both angles are exactly 180, matching
            // the kicking-line extension RectCenterLineSide gives in that case.
            if(StartAngle.x == 180 && StartAngle.y == 180)
            {
                CreateKickingPlaneAddStart();
            }
            if(EndAngle.x == 180 && EndAngle.y == 180)
            {
                CreateKickingPlaneAddEnd();
            }
        }

        /// <summary>
        /// Cap across the start: kick in, kick out, wall out, wall in.
        /// </summary>
        public void CreateKickingPlaneAddStart()
        {
            List<Vector3> kickLineStart = new List<Vector3>();
            kickLineStart.Add(KickingLineIn.StartPoint);
            kickLineStart.Add(KickingLineOut.StartPoint);
            kickLineStart.Add(WallLineOut.StartPoint);
            kickLineStart.Add(WallLineIn.StartPoint);
            Mesher.KickingLinePlaneSet(kickLineStart, this,true);
        }
        /// <summary>
        /// Cap across the end, listed from the outer side: kick out, kick in, wall in, wall out.
        /// </summary>
        public void CreateKickingPlaneAddEnd()
        {
            List<Vector3> kickLineEnd = new List<Vector3>();
            kickLineEnd.Add(KickingLineOut.EndPoint);
            kickLineEnd.Add(KickingLineIn.EndPoint);
            kickLineEnd.Add(WallLineIn.EndPoint);
            kickLineEnd.Add(WallLineOut.EndPoint);
            Mesher.KickingLinePlaneSet(kickLineEnd, this,true);
        }

        /// <summary>
        /// Only wType is stamped; EditType and AllPlanes are left as they are.
        /// </summary>
        private void SetPlaneType()
        {
            PlaneTypeSet(InsidePlane, WallPlaneType.InsidePlane);
            PlaneTypeSet(OutsidePlane, WallPlaneType.OutSidePlane);
            PlaneTypeSet(StartPlane, WallPlaneType.StartPlane);
            PlaneTypeSet(EndPlane, WallPlaneType.EndPlane);
            BottomPlane.wType = WallPlaneType.BottomPlane;
            TopPlane.wType = WallPlaneType.TopPlane;
        }
        private void PlaneTypeSet(List<WallPlane> planes, WallPlaneType type)
        {
            for (int i = 0; i < planes.Count; i++)
            {
                planes[i].wType = type;
            }
        }

        /// <summary>
        /// 创建墙壁内外侧平面
        /// </summary>
        /// <param name="planes"></param>
        private void CreateInnerOrOutPlane(List<WallPlane> planes)
        {
            for (int i = 0; i < planes.Count; i++)
            {
                // Each child is named by its index in AllPlanes.
                GameObject go = CreateGameObject(i.ToString());

                // A kicking plane, matched by either type field, goes under a shared child named
                // Kicking, created the first time one is met. Transform.Find with a plain name
                // searches direct children only.
                if (planes[i].EditType == WallPlaneType.KickingLinePlane || planes[i].wType == WallPlaneType.KickingLinePlane)
                {
                    string kickname = "Kicking";
                    Transform transform = gameObject.transform.Find(kickname);
                    if (transform == null)
                    {
                        transform = CreateGameObject(kickname).transform;
                    }
                    transform.parent = gameObject.transform;
                    go.transform.parent = transform;
                }
                else
                {
                    go.transform.parent = gameObject.transform;
                    
                }
                
                // The component copies the data object and builds its mesh before it is recorded.
                WallPlane wp = go.AddComponent<WallPlane>();
                CreateWallPlane(wp, planes[i]);
                wallPlanes.Add(wp);
                // BottomPlane and TopPlane keep the last match. KickingLinePlane is filled by
                // EditType alone, so a plane marked only through wType is grouped under Kicking
                // but not listed. Start and end faces are not added to StartPlane or EndPlane
                // here.
                if (planes[i].wType == WallPlaneType.BottomPlane)
                {
                    BottomPlane = wp;
                }
                if (planes[i].wType == WallPlaneType.TopPlane)
                {
                    TopPlane = wp;
                }
                if (planes[i].wType == WallPlaneType.InsidePlane)
                {
                    InsidePlane.Add(wp);
                }
                if (planes[i].wType == WallPlaneType.OutSidePlane)
                {
                    OutsidePlane.Add(wp);
                }
                if (planes[i].EditType == WallPlaneType.KickingLinePlane)
                {
                    KickingLinePlane.Add(wp);
                }
            }
        }

        /// <summary>
        /// 创建墙壁平面
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="data"></param>
        private void CreateWallPlane(WallPlane plane, WallPlane data)
        {
            // RoomId and ID are written into the data object itself before the copy, so the
            // AllPlanes entry keeps them too.
            data.RoomID = RoomId;
            data.WallID = ID;
            plane.Init(data);
            plane.Create(PartType.WallPlane);
        }

        /// <summary>
        /// 底部平面墙体平面类型
        /// </summary>
        /// <param name="value"></param>
        public void BottomPlaneSet(List<Vector3> value)
        {
            // Replaces Vertex with the caller's list and adds the shared BottomPlane object;
            // calling it twice adds the same object twice.
            BottomPlane.Vertex = value;
            BottomPlane.WallID = ID;
            BottomPlane.Height = Height;
            AllPlanes.Add(BottomPlane);
        }
        /// <summary>
        /// 顶部平面墙体平面类型
        /// </summary>
        /// <param name="value"></param>
        public void TopPlaneSet(List<Vector3> value)
        {
            // Same as BottomPlaneSet, for the shared TopPlane object.
            TopPlane.Vertex = value;
            TopPlane.WallID = ID;
            TopPlane.Height = Height;
            AllPlanes.Add(TopPlane);
        }
        /// <summary>
        /// 起面墙体平面类型
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public void StartPlaneSet(WallPlane value1, WallPlane value2)
        {
            // Only value1 is kept, as the merged face. Its Vertex is the bottom edge of both
            // inputs, and BottomStart and BottomEnd become the wall ends, which
            // WallPlane.CreateMesh uses to choose the winding. value2 is only retyped.
            value1.wType = WallPlaneType.StartPlane;
            value2.wType = WallPlaneType.StartPlane;
            WallPlane wp = value1;
            wp.Vertex = new List<Vector3>() { value1.BottomStart, value1.BottomEnd, value2.BottomStart, value2.BottomEnd};
            wp.BottomStart = StartPoint;
            wp.BottomEnd = EndPoint;
            AllPlanes.Add(wp);
        }
        /// <summary>
        /// 结束面墙体平面类型
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public void EndPlaneSet(WallPlane value1, WallPlane value2)
        {
            // Same as StartPlaneSet, for the end face.
            value1.wType = WallPlaneType.EndPlane;
            value2.wType = WallPlaneType.EndPlane;
            WallPlane wp = value1;
            wp.Vertex = new List<Vector3>() { value1.BottomStart, value1.BottomEnd, value2.BottomStart, value2.BottomEnd };
            wp.BottomStart = StartPoint;
            wp.BottomEnd = EndPoint;
            AllPlanes.Add(wp);
        }
        /// <summary>
        /// 内侧墙面
        /// </summary>
        /// <param name="value"></param>
        public void InsidePlaneSet(WallPlane value)
        {
            // EditType marks the face editable; the data object itself is added, not a copy.
            value.wType = WallPlaneType.InsidePlane;
            value.EditType = WallPlaneType.EditPlane;
            AllPlanes.Add(value);
        }
        /// <summary>
        /// 外侧墙面
        /// </summary>
        /// <param name="value"></param>
        public void OutSidePlaneSet(WallPlane value)
        {
            value.wType = WallPlaneType.OutSidePlane;
            value.EditType = WallPlaneType.EditPlane;
            AllPlanes.Add(value);
        }

        /// <summary>
        /// 上方踢脚线平面
        /// </summary>
        /// <param name="value"></param>
        public void KickingLinePlaneSet(WallPlane value)
        {
            // Only wType is set, so Create groups this plane under Kicking but leaves it out of
            // the KickingLinePlane list.
            value.wType = WallPlaneType.KickingLinePlane;
            AllPlanes.Add(value);
        }
        /// <summary>
        /// 踢脚线上平面
        /// </summary>
        /// <param name="value"></param>
        public void KickingLinePlaneTopSet(WallPlane value)
        {
            // Adds a copy, so the caller's plane keeps its wType; the copy still shares its Vertex
            // list and Mesh.
            WallPlane wp = new WallPlane(value);
            wp.wType = WallPlaneType.KickingLineTopPlane;
            AllPlanes.Add(wp);
        }
        /// <summary>
        /// 踢脚线下平面
        /// </summary>
        /// <param name="value"></param>
        public void KickingLinePlaneBottomSet(WallPlane value)
        {
            WallPlane wp = new WallPlane(value);
            wp.wType = WallPlaneType.KickingLineBottomPlane;
            AllPlanes.Add(wp);
        }

    }


    /// <summary>
    /// 墙体平面
    /// </summary>
    public class WallPlane : RoomPart
    {
        /// <summary>
        /// Height extrudes the outline. Vertex holds the input outline before Create and the built
        /// vertices after it.
        /// </summary>
        public float Height = 2.8f;
        public List<Vector3> Vertex = new List<Vector3>();
        public float Length = 0;
        public long RoomID = 0;
        public Vector3 BottomStart;
        public Vector3 BottomEnd;
        /// <summary>
        /// wType picks the mesh recipe in CreateMesh and the face list the owning wall uses.
        /// </summary>
        public WallPlaneType wType;
        public WallPlaneType EditType;//编辑类型
        /// <summary>
        /// Resources path loaded by CreaeteMaterial; it is the same string as
        /// HouseData.WallMaterial.
        /// </summary>
        public string Material = "Apartment/mat/Wall/wall_b001";
        public float RotateAngle;
        public Mesh Mesh;
        public Material mats;

        /// <summary>
        /// Constructor for data objects; WallID is a fresh UTool.NewId until a wall overwrites it.
        /// </summary>
        public WallPlane()
        {
            Length = 0;
            WallID = UTool.NewId;
            BottomStart = Vector3.zero;
            BottomEnd = Vector3.zero;
            Material = "Apartment/mat/Wall/wall_b001";
            RotateAngle = 0.0f;
        }

        /// <summary>
        /// Copies the same fields as InitPlane (Length is not copied); Vertex and Mesh stay shared
        /// with the source.
        /// </summary>
        public WallPlane(WallPlane plane)
        {
            Height = plane.Height;
            ID = plane.ID;
            WallID = plane.WallID;
            BottomStart = plane.BottomStart;
            BottomEnd = plane.BottomEnd;
            Mesh = plane.Mesh;
            mats = plane.mats;
            Material = plane.Material;
            EditType = plane.EditType;
            RotateAngle = plane.RotateAngle;
            wType = plane.wType;
            RoomID = plane.RoomID;
            Vertex = plane.Vertex;
            Layer = HouseData.LayerWall;
        }

        /// <summary>
        /// The mesh is built first because CreateMesh rewrites Vertex. Components and the material
        /// follow, then the built mesh goes to the inherited CreateMesh(Mesh).
        /// </summary>
        public override void Create(PartType type)
        {
            Mesh = CreateMesh();
            AddCommpent();
            CreateCommpent();
            CreaeteMaterial();
            CreateMesh(Mesh);
            
        }

        /// <summary>
        /// If rBase is not a WallPlane, InitPlane receives null and throws.
        /// </summary>
        public override void Init(RoomPart rBase)
        {
            WallPlane plane = rBase as WallPlane;
            InitPlane(plane);
        }
        /// <summary>
        /// 初始化墙体平面
        /// </summary>
        /// <param name="plane"></param>
        public void InitPlane(WallPlane plane)
        {
            // Length is not copied, and Vertex and Mesh refer to the source plane's objects.
            Height = plane.Height;
            ID = plane.ID;
            WallID = plane.WallID;
            BottomStart = plane.BottomStart;
            BottomEnd = plane.BottomEnd;
            Mesh = plane.Mesh;
            mats = plane.mats;
            Material = plane.Material;
            EditType = plane.EditType;
            RotateAngle = plane.RotateAngle;
            wType = plane.wType;
            RoomID = plane.RoomID;
            Vertex = plane.Vertex;
            Layer = HouseData.LayerWall;
        }
        /// <summary>
        /// 重置墙体平面
        /// </summary>
        public void ResetRoomWallPlane()
        {
            // Vertex.Clear empties the list in place, so a plane sharing it through InitPlane or
            // the copy constructor loses its outline too. Height, ID, EditType and mats are left
            // unchanged.
            Length = 0;
            WallID = 0;
            BottomStart = Vector3.zero;
            BottomEnd = Vector3.zero;
            Vertex.Clear();
            wType = WallPlaneType.None;
            Material = "Apartment/mat/Wall/wall_b001";
            RotateAngle = 0.0f;
            Mesh = new Mesh();
        }
        /// <summary>
        /// 更新Mesh
        /// </summary>
        /// <param name="mesh"></param>
        public void UpdateMesh(Mesh mesh)
        {
            // The dot product of the first normals (near 1 for the same facing, near -1 if
            // flipped) is only logged. The new mesh replaces the old either way, and a MeshFilter
            // must already exist.
            Vector3 v0 = Mesher.GetMeshNormal(Mesh, 0);
            Vector3 v1 = Mesher.GetMeshNormal(mesh, 0);
            float isS = Vector3.Dot(v0, v1);
            Debug.Log("id:  "+ID+"  v0 : "+v0+"  v1 : "+ v1+"   isS :  " + isS);
            Mesh = mesh;
            gameObject.GetComponent<MeshFilter>().sharedMesh = mesh;
        }
        /// <summary>
        /// 创建组件
        /// </summary>
        private void CreateCommpent()
        {
            // Every face is tagged PartType.Wall, not WallPlane, so a hit on any face reports a
            // wall.
            gameObject.layer = LayerMask.NameToLayer(Layer);
            gameObject.AddComponent<HouseTag>().PartType = PartType.Wall;
        }
        /// <summary>
        /// 创建材质
        /// </summary>
        private void CreaeteMaterial()
        {
            // Resources.Load searches Resources folders; the as-cast gives null if no Material is
            // found. A MeshRenderer must already be on the object.
            gameObject.GetComponent<MeshRenderer>().material = Resources.Load(Material) as Material;
        }
        /// <summary>
        /// 创建网格
        /// </summary>
        /// <returns></returns>
        private Mesh CreateMesh()
        {
            // Each if tests a different wType, so at most one recipe runs; None, EditPlane and the
            // other types return an empty mesh.
            Mesh mesh = new Mesh();
            //顶部 底部 内外墙 平面
            if (wType == WallPlaneType.OutSidePlane || wType == WallPlaneType.InsidePlane || wType == WallPlaneType.Undifferentiated || wType == WallPlaneType.KickingLinePlane)
            {
                // Side and kicking faces ignore the incoming Vertex and rebuild a quad from the
                // bottom edge and Height.
                Vertex = Mesher.RectQuadrilateral(BottomStart, BottomEnd, Height);
                mesh = Mesher.CreateQuadrilateralMesh(Vertex);
            }
            if (wType == WallPlaneType.StartPlane || wType == WallPlaneType.EndPlane)
            {
                // If RectPolyDirection is negative, the extruded outline is reversed. Otherwise it
                // is rotated one step so the last point leads, e.g. [A, B, C, D] becomes [D, A, B,
                // C].
                Vertex = Mesher.RectPolygon(Vertex, 1.0f, Height);
                if (Mesher.RectPolyDirection(Vertex,BottomStart,BottomEnd) < 0)
                {
                    Vertex.Reverse();
                }
                else
                {
                    Vertex.Insert(0, Vertex[Vertex.Count-1]);
                    Vertex.RemoveAt(Vertex.Count-1);

                }
               
                mesh = Mesher.CreateHexagonMesh_New(Vertex);
            }
            if (wType == WallPlaneType.BottomPlane)
            {
                // Bottom and top differ only in the flag passed to RectPolygon.
                Vertex = Mesher.RectPolygon(Vertex, 1.0f, Height, false);
                mesh = Mesher.CreateHexagonMesh(Vertex);
            }
            if (wType == WallPlaneType.TopPlane)
            {
                Vertex = Mesher.RectPolygon(Vertex, 1.0f, Height, true);
                mesh = Mesher.CreateHexagonMesh(Vertex);
            }
            if (wType == WallPlaneType.KickingLineBottomPlane)
            {
                Vertex = Mesher.RectPolygon(Vertex, 1.0f, Height, false);
                // Kicking-line bottom and top faces reverse the outline and use CreateFloorMesh,
                // unlike the wall's own bottom and top.
                Vertex.Reverse();
                mesh = Mesher.CreateFloorMesh(Vertex);
            }
            if (wType == WallPlaneType.KickingLineTopPlane)
            {
                Vertex = Mesher.RectPolygon(Vertex, 1.0f, Height, true);
                Vertex.Reverse();
                mesh = Mesher.CreateFloorMesh(Vertex);
            }
            return mesh;
        }
    }
}
