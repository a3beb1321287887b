/*
 * Static geometry helpers for walls. They turn outline points into WallPlane side, top, bottom and
 * kicking-line panels, build point lists and Unity meshes for quads, hexagons and polygons, and
 * cut openings into panels by subtracting a box from each with CSG. WallPlaneSet hands its planes
 * straight to WallPlanes, which needs at least six of them. CreateHole picks target planes through
 * GetEditPlane or ParallelCenterLine, calls CreateHoles for each room part, and rebuilds the
 * plane's collider. Several methods reverse the caller's list in place.
 */
using System;
using System.Collections.Generic;
using Dest.Math;
using UnityEngine;

namespace soldano
{
    public class Mesher : MonoBehaviour
    {
        //生成一个墙板
        public static void WallPlaneSet(List<Vector3> vertex, Wall wall)
        {
            // Reverses the caller's list in place before building planes. Each plane runs from one
            // point to the next, and the last wraps back to index 0, so n points give n planes in
            // a closed loop; with 6 points, plane 5 runs from point 5 to point 0.
            var planes = new List<WallPlane>();
            //逆序列表
            vertex.Reverse();
            for (int i = 0; i < vertex.Count; i++)
            {
                var plane = new WallPlane();
                plane.Height = wall.Height;
                plane.BottomStart = vertex[i];
                plane.BottomEnd = vertex[i + 1== vertex.Count? 0:i + 1];
                planes.Add(plane);
            }
            // WallPlanes reads planes 0 to 5 by index, so the outline needs at least six points.
            WallPlanes(wall, planes);
        }
        //生成墙面板
        public static void WallPlanes(Wall wall, List<WallPlane> _planes)
        {
            // Collecting each BottomStart and reversing the result restores the order the points
            // had before WallPlaneSet reversed them. The top and bottom faces get this fresh list.
            var vertex = new List<Vector3>();
            for (int i = 0; i < _planes.Count; i++)
            {
                vertex.Add(_planes[i].BottomStart);
            }
            // The fixed indices need six planes: 2 and 3 go to StartPlaneSet, 0 and 5 to
            // EndPlaneSet, 1 to InsidePlaneSet and 4 to OutSidePlaneSet. Fewer than six throws
            // ArgumentOutOfRangeException.
            vertex.Reverse();
            //设置顶部
            wall.TopPlaneSet(vertex);
            //设置底部
            wall.BottomPlaneSet(vertex);
            //设置墙始
            wall.StartPlaneSet(_planes[2], _planes[3]);
            //设置墙末
            wall.EndPlaneSet(_planes[0], _planes[5]);
            //设置墙内
            wall.InsidePlaneSet(_planes[1]);
            //设置墙外
            wall.OutSidePlaneSet(_planes[4]);
        }
        //生成踢脚线板
        public static void KickingLinePlaneSet(List<Vector3> vertex, Wall wall,bool isZhijiao = false)
        {
            // list is the same object as vertex, so this reverses the caller's list in place, and
            // the side loop below reads the reversed order.
            var list = vertex;
            list.Reverse();
            for (int i = 0; i < vertex.Count; i++)
            {
                var plane = new WallPlane();
                plane.Height = wall.KickingLineHeight;
                plane.BottomStart = vertex[i];
                plane.Material = "Apartment/mat/Wall/wall_b001";
                plane.BottomEnd = vertex[i + 1== vertex.Count? 0:i + 1 ];
                plane.WallID = wall.WallID;
                // Unless isZhijiao is set, side planes 0 and 2 of the reversed order are marked
                // KickingLinePlane; the other side planes leave EditType unset.
                if (!isZhijiao)
                {
                    if (i == 0 || i == 2)
                    {
                        plane.EditType = WallPlaneType.KickingLinePlane;
                    }
                }
                wall.KickingLinePlaneSet(plane);
            }
            var topPlane = new WallPlane();
            topPlane.Height = wall.KickingLineHeight;
            // The top plane is given the reversed list itself.
            topPlane.Vertex = list;
            topPlane.Material = "Apartment/mat/Wall/wall_b001";
            topPlane.WallID = wall.WallID;
            if (!isZhijiao)
            {
                topPlane.EditType = WallPlaneType.KickingLinePlane;
            }
            // One WallPlane object is passed to both the top and the bottom setter.
            wall.KickingLinePlaneTopSet(topPlane);
            wall.KickingLinePlaneBottomSet(topPlane);
        }
        //矩形判断方向
        public static float RectPolyDirection(List<Vector3> list,Vector3 start,Vector3 end)
        {
            var s1 = Vector3.zero;
            // vN is the normal of the quad spanned by points 0, 1 and 3, so the list needs at
            // least four points.
            var vN = Vector3.Cross(list[1] - list[0], list[0] - list[3]);
            // s1 runs from start to end when start is one of the quad's points, and the other way
            // otherwise. The sign of the result says whether that direction follows or opposes vN.
            // Example: list[0]=(0,0,0), list[1]=(1,0,0), list[3]=(0,0,1) give vN=(0,1,0); start
            // (0,0,0) in the list with end (0,2,0) returns 2.
            if (list.Contains(start))
            {
                s1 = end - start;
            }
            else
            {
                s1 = start - end;
            }
            return Vector3.Dot(s1, vN);
        }
        //矩形四边形-180 到 180 度排序
        public static List<Vector3> SortList(List<Vector3> list,Vector3 from,Vector3 to,bool include = true,Line3 line = null)
        {
            var start = from;
            var end = to;
            // A non-null line replaces from and to only as the reference direction for the angles.
            // The points inserted further down are still from and to.
            if (line != null)
            {
                start = line.StartPoint;
                end = line.EndPoint;
            }
            float _f = 0;
            var _angleList = new List<float>();
            for (int i = 0; i < list.Count; i++)
            {
                _f = Liner.Angle360_ACW(end - start, list[i] - start);
                _angleList.Add(_f);
            }
            var _newList = new List<Vector3>();
            var _newAngleList = new List<float>(_angleList);
            _newAngleList.Sort();
            // Each sorted angle picks the first point with exactly that angle, so two points at
            // the same angle both come out as the first of them.
            for (int i = 0; i < _newAngleList.Count; i++)
            {
                for (int j = 0; j < _angleList.Count; j++)
                {
                    if (_newAngleList[i] == _angleList[j])
                    {
                        _newList.Add(list[j]);
                        break;
                    }
                }
            }
            if (!include)
            {
                return _newList;
            }
            //包含顶点
            var tempList = new List<Vector3>();
            // With include set, from goes after the second sorted point and to after the fourth,
            // so four points become six: p0, p1, from, p2, p3, to. Shorter lists get only the
            // insertions their indices reach.
            for (int i= 0; i < _newList.Count;i++)
            {
                tempList.Add(_newList[i]);
                if (i == 1)
                {
                    tempList.Add(from);
                }
                else if (i == 3)
                {
                    tempList.Add(to);
                }
            }

            return tempList;
        }
        //生成墙板四个顶点 
        public static List<Vector3> RectQuadrilateral(Vector3 _start, Vector3 _end, float _height, float _unit = 1.0f)
        {
            List<Vector3> list = new List<Vector3>();

            // The order is start raised, start at y 0, end raised, end at y 0. The input y is
            // dropped, and every coordinate, height included, is multiplied by _unit. Example:
            // start (1,5,2), end (3,0,2), height 2.8, unit 1 give (1,2.8,2), (1,0,2), (3,2.8,2),
            // (3,0,2).
            list.Add(CreateVector(_start, _unit, _height,false));
            list.Add(CreateVector(_start, _unit, _height,true));
            list.Add(CreateVector(_end, _unit, _height,false));
            list.Add(CreateVector(_end, _unit, _height,true));

            return list;
        }
        //生成矩形面
        public static List<Vector3> RectPolygon(List<Vector3> _vertex, float _unit, float _height)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.up;
            Vector3 start2 = Vector3.zero;
            Vector3 end2 = Vector3.up;
            //去重算益
            var _newList = new List<Vector3>();
            // Each new point is stored with a copy raised by _unit*_height; only the raise is
            // scaled. A point seen again is not re-added but becomes start, with its raised copy
            // as end. Example: [A,B,B,C] yields A,A',B,B',C,C' with start B and end B'.
            for(int i = 0; i < _vertex.Count;i++)
            {
                if (_newList.Contains(_vertex[i]))
                {
                    start = _vertex[i];
                    end = _vertex[i] + Vector3.up * _unit * _height;
                }
                else
                {
                    _newList.Add(_vertex[i]);
                    _newList.Add(_vertex[i] + Vector3.up * _unit * _height);
                }
            }
            // In the example this leaves A,A',C,C'. With no repeated point, start and end stay at
            // zero and up and are removed only if such points are present.
            _newList.Remove(start);
            _newList.Remove(end);
            // The reference line is vertical through the midpoint of the first two remaining
            // bottom points, and SortList inserts the shared point and its raised copy. At least
            // four points must remain.
            start2 = (_newList[0] + _newList[2]) * 0.5f;
            end2 = (_newList[1] + _newList[3]) * 0.5f;
            return SortList(_newList, start, end, true, new Line3(start2, end2));
        }
        //可控顶部开启
        public static List<Vector3> RectPolygon(List<Vector3> _vertex, float _unit,float _height, bool _top)
        {
            Vector3 p;
            List<Vector3> list = new List<Vector3>();
            // Without _top the points come back at y 0 in reverse order. With _top they are raised
            // to _height and rotated by one, starting at index 1 and wrapping to 0, where the loop
            // stops; with four points that is bottom 3,2,1,0 and top 1,2,3,0. Every coordinate is
            // scaled by _unit, and _top needs at least two points.
            if (!_top)
                for (int i = _vertex.Count - 1; i >= 0; i--)
                {
                    p = CreateVector(_vertex[i], _unit, _height, true);
                    list.Add(p);
                }
            else
                for (int i = 1; i >= 0; i = (i >= _vertex.Count - 1) ? 0 : (i + 1))
                {
                    p = CreateVector(_vertex[i], _unit, _height, false);
                    list.Add(p);
                    if (i == 0)
                        break;
                }
            return list;
        }
        
        //生成六边形面
        public static List<Vector3> RectHexagon(List<Vector3> _vertex,float _unit, float _height,bool _top)
        {
            Vector3 p;
            List<Vector3> list = new List<Vector3>();
            // Same scheme fixed to six points: the bottom order is 5 down to 0 and the top order
            // is 1,2,3,4,5,0. Entries past index 5 are ignored.
            if (!_top)
                for (int i = 5; i >= 0; i--)
                {
                    p = CreateVector(_vertex[i], _unit, _height, true);
                    list.Add(p);
                }
            else
                for (int i = 1; i >= 0; i = (i >= 5) ? 0 : (i + 1))
                {
                    p = CreateVector(_vertex[i], _unit, _height, false);
                    list.Add(p);
                    if (i == 0)
                        break;
                }
            return list;
        }

        //创建单个顶点
        public static Vector3 CreateVector(Vector3 p, float _unit, float _height, bool _zeroY)
        {
            return new Vector3(p.x, _zeroY ? 0 : _height, p.z) * _unit;
        }

        /// <summary>
        /// Same as CreateVector, except the input's y becomes the output's z.
        /// </summary>
        public static Vector3 CreateVectorXYtoXZ(Vector3 p, float _unit, float _height, bool _zeroY)
        {
            return new Vector3(p.x, _zeroY ? 0 : _height, p.y) * _unit;
        }
        

        //生成四边形mesh
        public static Mesh CreateQuadrilateralMesh(List<Vector3> vertex)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = vertex.ToArray();
            // Triangles 0-2-1 and 3-1-2 share the edge from vertex 1 to vertex 2. In
            // RectQuadrilateral's order that edge is the diagonal from start bottom to end top.
            mesh.triangles = new int[6] { 0, 2, 1, 3, 1, 2 };

            //UV
            Vector2 A = new Vector2(0, 0);
            Vector2 B = new Vector2(1, 0);
            Vector2 C = new Vector2(0, 1);
            Vector2 D = new Vector2(1, 1);
            // UVs follow vertex indices: 0→(0,0), 1→(0,1), 2→(1,0), 3→(1,1). That is four entries,
            // so exactly four vertices are expected.
            mesh.uv = new[]{A, C, B, D};
            
            mesh.RecalculateNormals();

            return mesh;
        }
        //生成六边形mesh
        public static Mesh CreateHexagonMesh(List<Vector3> vertex)
        {
            var mesh= new Mesh { vertices = vertex.ToArray() };
            // Four triangles over six vertices: 1-2-3, 4-1-3, 0-1-4 and 5-0-4. Together they cover
            // the hexagon when its outline is convex.
            mesh.triangles = new int[12]{1,2,3,4,1,3,0,1,4,5,0,4};
            mesh.RecalculateNormals();

            return mesh;
        }

        //生成六边形mesh
        public static Mesh CreateHexagonMesh_New(List<Vector3> vertex)
        {
            var mesh = new Mesh();
            mesh.vertices = vertex.ToArray();
            // Fans every triangle from vertex 0 (0-1-2, 2-3-0, 0-3-4, 4-5-0), which covers a
            // convex outline. No UVs are set.
            mesh.triangles = new int[12] { 0, 1, 2, 2, 3, 0, 0, 3, 4, 4, 5, 0 };
            mesh.RecalculateNormals();

            return mesh;
        }

        public static Mesh CreateFloorMesh(List<Vector3> vertex)
        {
            var p = new Poly2Mesh.Polygon();
            p.outside = new List<Vector3>();

            for (int i = 0; i < vertex.Count; i++)
            {
                p.outside.Add(vertex[i]);
            }

            // Poly2Mesh builds a temporary GameObject that carries the triangulated mesh. Reading
            // MeshFilter.mesh gives a mesh instance that stays usable after the object is
            // destroyed below.
            var go = Poly2Mesh.CreateGameObject(p, "Polygon");

            var mesh = go.GetComponent<MeshFilter>().mesh;

            UnityEngine.Object.Destroy(go);

            return mesh;
        }

        //生成mesh
        public static Mesh CreateMesh(List<Vector3> vertex)
        {
            var p = new Poly2Mesh.Polygon();
            p.outside = new List<Vector3>();

            for (int i = 0; i < vertex.Count; i++)
            {
                p.outside.Add(vertex[i]);
            }

            // Same triangulation as CreateFloorMesh, without the temporary object.
            return Poly2Mesh.CreateMesh(p);
        }

        ////门窗切孔
        public static void CreateHole(Wall wall, bool isWD = true, int hId = 0) //门窗:门-窗
        {
            // With no room parts there is nothing to cut.
            if (wall.RoomParts.Count < 1)
                return;

            if(isWD)
            {
                // In door and window mode, each room part is subtracted from every inside, outside
                // and kicking-line plane. The collider is rebuilt after every single cut, so n
                // parts on m planes give n*m rebuilds.
                var editList = GetEditPlane(wall);
                for (int i = 0; i < wall.RoomParts.Count; i++)
                {
                    for (int j = 0; j < editList.Count; j++)
                    {
                        CreateHoles(wall.RoomParts[i].gameObject, editList[j]);
                        UpdateCollider(editList[j]);
                    }
                }
                return;
            }
            // Otherwise only one plane parallel to the centre line is cut: the first if its ID
            // equals hId, else the second, so the list must hold two planes when the first does
            // not match. The chosen plane is recreated as a WallPlane, every part is subtracted
            // from it, and its collider is rebuilt once at the end.
            var waitEditList = ParallelCenterLine(wall);
            if(waitEditList[0].ID == hId)
            {
                waitEditList[0].Create(PartType.WallPlane);
                for (int j = 0; j < wall.RoomParts.Count; j++)
                {
                    CreateHoles(wall.RoomParts[j].gameObject, waitEditList[0]);
                }
                UpdateCollider(waitEditList[0]);
                return;
            }
            waitEditList[1].Create(PartType.WallPlane);
            for (int j = 0; j < wall.RoomParts.Count; j++)
            {
                CreateHoles(wall.RoomParts[j].gameObject, waitEditList[1]);
            }
            UpdateCollider(waitEditList[1]);
        }
        //更新碰撞体
        private static void UpdateCollider(WallPlane plane)
        {
            //销毁原碰撞体
            UnityEngine.Object.DestroyImmediate(plane.GetComponent<MeshCollider>());
            // The old collider is removed at once, so the plane only ever holds the new one.
            plane.gameObject.AddComponent<MeshCollider>();
        }

        public static void CreateHoles(GameObject obj, WallPlane plane)
        {
            //复制修改Obj
            var _boxCollider = obj.GetComponent<BoxCollider>();
            var _quaternion = obj.transform.rotation;//四元数
            // All three box dimensions are scaled by the part's local x scale only. The cutter is
            // then one unit deeper along z and 0.01 smaller on every axis; for example, size
            // (1,2,0.2) at scale 1 becomes (0.99,1.99,1.19).
            var oldScale = obj.transform.localScale.x * _boxCollider.size;//盒子大小
            oldScale.z = oldScale.z + 1;

            oldScale = oldScale - Vector3.one * 0.01f;

            // A unit cube given that scale, placed at the box centre in world space with the
            // part's rotation, matches the enlarged box. It is subtracted from the plane and then
            // destroyed.
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            go.transform.position = obj.transform.TransformPoint(_boxCollider.center);
            go.transform.rotation = _quaternion;
             go.transform.localScale  = oldScale;

                var newMesh = zaltevan_CSG.CSG.Subtract(plane.gameObject, go, true, true);
            plane.UpdateMesh(newMesh);

                UnityEngine.Object.Destroy(go);
        }
        //获取墙面点到板平面的交点
        private static Vector3 PointProjectPlane(GameObject go,Wall wall)
        {
            // Wall points are read with y and z swapped. The plane passes through start, end and
            // start raised to y 2.8, so it is the vertical plane through the wall line, and the
            // parent's position is projected onto it. It degenerates if start already lies at that
            // height or end lies straight above start.
            var start = new Vector3(wall.StartPoint.x, wall.StartPoint.z, wall.StartPoint.y) * 1;
            var end = new Vector3(wall.EndPoint.x, wall.EndPoint.z, wall.EndPoint.y) * 1;
            Vector3 p1 = new Vector3(start.x, 2.8f, start.z);
            Dest.Math.Plane3 plane = new Dest.Math.Plane3(p1, end, start);

            return plane.Project(go.transform.parent.position);
        }
        //获取线形墙上的对应模型组
        public static List<WallPlane> GetEditPlane(Wall _wall)
        {
            // The order is inside planes, then outside, then kicking-line planes, and CreateHole
            // cuts them in that order.
            var list = new List<WallPlane>();
            for (int i = 0; i < _wall.InsidePlane.Count; i++)
            {
                list.Add(_wall.InsidePlane[i]);
            }
            for (int i = 0; i < _wall.OutsidePlane.Count; i++)
            {
                list.Add(_wall.OutsidePlane[i]);
            }
            for (int i = 0; i < _wall.KickingLinePlane.Count; i++)
            {
                list.Add(_wall.KickingLinePlane[i]);
            }

            return list;
        }
        //获取线形墙上的平行中心线上的两个板模型
        public static List<WallPlane> ParallelCenterLine(Wall _wall)
        {
            var list = new List<WallPlane>();
            for (int i = 0; i < _wall.wallPlanes.Count; i++)
            {
                // Planes with either bottom point at the origin are skipped. So are planes not
                // parallel to the wall's StartPoint-EndPoint line and those whose endpoints round
                // to the same integers as that line.
                if (!Equal(_wall.wallPlanes[i].BottomStart, Vector3.zero) && !Equal(_wall.wallPlanes[i].BottomEnd, Vector3.zero))
                {
                    var p1 = _wall.wallPlanes[i].BottomStart;
                    var p2 = _wall.wallPlanes[i].BottomEnd;
                    if (IsParallel(p1, p2, _wall.StartPoint, _wall.EndPoint))
                    {
                        if (!EqualSegment(p1, p2, _wall.StartPoint, _wall.EndPoint))
                            list.Add(_wall.wallPlanes[i]);
                    
                    }
                }
            }
            return list;
        }

        public static bool IsParallel(Vector3 p1,Vector3 p2,Vector3 p3,Vector3 p4)
        {
            // After rounding to integers, two degenerate segments count as not parallel, as does a
            // segment matching the other with its ends swapped. The same segment in the same
            // direction still goes on to the dot test.
            if (EqualInt(p1, p2) && EqualInt(p3, p4) || EqualInt(p1, p4) && EqualInt(p2, p3))
            {
                return false;
            }
            var s1 = p1 - p2;
            var s2 = p3 - p4;
            // Normalized directions give |dot| = 1 for parallel or opposite lines; (1,0,0) and
            // (-2,0,0) give -1. Mathf.Approximately leaves only float-rounding slack, and a
            // zero-length segment normalizes to zero, giving false.
            var vec = Vector3.Dot(s1.normalized, s2.normalized);
            if (Mathf.Approximately(Mathf.Abs(vec), 1))
            {
                return true;
            }
            return false;
        }
   
        public static bool Equal(Vector3 v1,Vector3 v2)
        {
            // Per-component Mathf.Approximately, so only float-rounding differences pass.
            var x = Mathf.Approximately(v1.x, v2.x);
            var y = Mathf.Approximately(v1.y, v2.y);
            var z = Mathf.Approximately(v1.z, v2.z);
            return (x & y & z);
        }

        public static bool EqualSegment(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            // Matches in either direction after rounding, e.g. (0.4,0,0)-(3.6,0,0) equals
            // (4,0,0)-(0,0,0).
            if (EqualInt(p1, p3) && EqualInt(p2, p4) || EqualInt(p1, p4) && EqualInt(p2, p3))
            {
                return true;
            }
            return false;
        }

        private static bool EqualInt(Vector3 p1, Vector3 p2)
        {
            // Points that round to the same integers compare equal. Mathf.RoundToInt sends halves
            // to the even integer, so 1.6 and 2.5 both give 2 and match, while 1.4 and 1.6 do not.
            var x = Mathf.Approximately(Mathf.RoundToInt(p1.x), Mathf.RoundToInt(p2.x));
            var y = Mathf.Approximately(Mathf.RoundToInt(p1.y), Mathf.RoundToInt(p2.y));
            var z = Mathf.Approximately(Mathf.RoundToInt(p1.z), Mathf.RoundToInt(p2.z));

            return (x & y & z);
        }

        //获取生成网格的法线方向
        public static Vector3 GetMeshNormal(List<Vector3> list,int n = 0)
        {
            if (list.Count < 3)
                return Vector3.zero;
            // The result is the unnormalized cross of edges n→n+1 and n+1→n+2, twice the
            // triangle's area in length. When those points are collinear, the next triple at n+3
            // is tried only if list[n+5] exists; otherwise zero is returned. Example: six points
            // with the first three collinear use points 3, 4 and 5.
            var s1 = list[n + 1] - list[n];
            var s2 = list[n + 2] - list[n + 1];
            var v3 = Vector3.Cross(s1, s2);
            if (v3 == Vector3.zero && list.Count > n + 5)
            {
                return GetMeshNormal(list, n + 3);
            }
            return v3;
        }
        //获取生成网格的法线方向
        public static Vector3 GetMeshNormal(Mesh mesh, int n = 0)
        {
            if (mesh.triangles.Length < 3)
                return Vector3.zero;
            // Same test over triangle index triples, each retry moving to the next triangle.
            // mesh.vertices and mesh.triangles return fresh array copies on every access.
            var v1 = mesh.vertices[mesh.triangles[n]];
            var v2 = mesh.vertices[mesh.triangles[n + 1]];
            var v3 = mesh.vertices[mesh.triangles[n + 2]];
            var s1 = v2 - v1;
            var s2 = v3 - v2;
            var v4 = Vector3.Cross(s1, s2);
            if (v4 == Vector3.zero && mesh.triangles.Length > n + 5)
            {
                return GetMeshNormal(mesh, n + 3);
            }
            return v4;
        }

        //反绕
        public static Mesh MeshReverse(Mesh mesh)
        {
            // _mesh is the same object as mesh, so the input mesh is flipped in place and then
            // returned.
            var _mesh = mesh;

            // reverse the normals
            Vector3[] normals = mesh.normals;
            // Negating every normal and swapping the first and third index of each triangle turns
            // the faces around. The arrays are copies, so each must be assigned back.
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }
            _mesh.normals = normals;

            // reverse the triangles
            int[] triangles = mesh.triangles;
            for (int i = 0; i < triangles.Length; i += 3)
            {
                int t = triangles[i];
                triangles[i] = triangles[i + 2];
                triangles[i + 2] = t;
            }
            _mesh.triangles = triangles;

            return mesh;
        }
    }
}
