/*
 * Holds a house as JSON-shaped lists of corners, walls and rooms, plus lookups derived from them:
 * Xcorners maps corner ids to scaled world points and XwallLines maps wall ids to lines between
 * them. AddRoom merges a new room into these lists, folding near-duplicate corners into existing
 * ones and remapping ids. It then rebuilds the lookups and asks CreatRoom to either update or
 * create the scene house. The angle and center queries read the derived lookups or the raw
 * corners. J_Corner, J_Wall and J_Room are plain records filled by callers or by LitJson.
 */
using System.Collections.Generic;
using UnityEngine;

namespace soldano
{
    public class J_House
    {
        public long houseId { get; set; }
        public string softName { get; set; }
        public string apartmentName { get; set; }
        public string PicUrl { get; set; }
        public string PicRatio { get; set; }
        public List<string> textures { get; set; }
        public List<J_Corner> corners { get; set; }
        public List<J_Wall> walls { get; set; }
        public List<J_Room> rooms { get; set; }
        /// <summary>
        /// Derived from corners and walls by UpdateX, and out of date until UpdateX runs after any
        /// change to those lists.
        /// </summary>
        public Dictionary<long, Vector3> Xcorners = new Dictionary<long, Vector3>();
        public Dictionary<long, Line3> XwallLines = new Dictionary<long, Line3>();
        public J_House()
        {
            houseId = RectTool.GetTimeStamp(false);
            softName = "house_";
        }

        /// <summary>
        /// Merges one room's corners, walls and room record into the house. Each incoming corner
        /// within 0.2 on both axes of an existing corner is dropped and its id remembered. Walls
        /// and the room's corner list are then rewritten to the surviving id, so UpdateX finds
        /// every wall end. If an incoming corner matches two existing corners, the second
        /// dictionary Add throws. On the first room the corner list is taken as given, without
        /// checks. The softName test picks updating over creating: the constructor's "house_" never
        /// contains the id, and HouseX.Inited later stores a name that does.
        /// </summary>
        public void AddRoom(Transform transform, List<J_Corner> _corners, List<J_Wall> _walls, J_Room _j_Room)
        {
            Dictionary<long, long> repeatCornerDic = new Dictionary<long, long>();
            if (corners == null || corners.Count == 0)
            {
                corners = _corners;
            }
            else
            {
                for (int i = 0; i < _corners.Count; i++)
                {
                    bool IsSameCorner = false;
                    for (int j = 0; j < corners.Count; j++)
                    {
                        if (corners[j].IsSame(_corners[i]))
                        {
                            repeatCornerDic.Add(_corners[i].id, corners[j].id);
                            IsSameCorner = true;
                        }
                    }
                    if (IsSameCorner == false)
                    {
                        corners.Add(_corners[i]);
                    }
                }
            }
            foreach (var item in repeatCornerDic)
            {
                for (int i = 0; i < _walls.Count; i++)
                {
                    if (_walls[i].c1_id == item.Key)
                    {
                        _walls[i].c1_id = item.Value;
                    }
                    if (_walls[i].c2_id == item.Key)
                    {
                        _walls[i].c2_id = item.Value;
                    }
                }
                for (int i = 0; i < _j_Room.corners.Count; i++)
                {
                    if (_j_Room.corners[i] == item.Key)
                    {
                        _j_Room.corners[i] = item.Value;
                    }
                }
            }
            _j_Room.houseId = houseId;
            if (walls != null)
            {
                walls.AddRange(_walls);
            }
            else
            {
                walls = _walls;
            }
            if (rooms != null)
            {
                rooms.Add(_j_Room);
            }
            else
            {
                List<J_Room> noused = new List<J_Room>();
                noused.Add(_j_Room);
                rooms = noused;
            }
            UpdateX();
            if (softName.Contains(houseId.ToString()))
            {
                CreatRoom.UpdateHouse(this, transform, _j_Room, _walls);
            }
            else
            {
                CreatRoom.CreateHouse(this, transform);
            }
        }

        /// <summary>
        /// Rebuilds both lookups from scratch. Raw coordinates are scaled by 0.1 and placed on the
        /// XZ plane, so corner (30, 50) becomes (3, 0, 5). Duplicate corner ids or wall ids make
        /// Add throw, and a wall naming an absent corner throws on lookup.
        /// </summary>
        public void UpdateX()
        {
            Xcorners = new Dictionary<long, Vector3>();
            XwallLines = new Dictionary<long, Line3>();
            for (int i = 0; i < corners.Count; i++)
            {
                Xcorners.Add(corners[i].id, new Vector3(corners[i].x * 0.1f, 0, corners[i].y * 0.1f));
            }
            for (int i = 0; i < walls.Count; i++)
            {
                Line3 line = new Line3(Xcorners[walls[i].c1_id], Xcorners[walls[i].c2_id]);
                XwallLines.Add(walls[i].id, line);
            }
        }

        public Vector2 GetCornerSideAngle(long id0, long id1)
        {
            return GetCornerSideAngle(Xcorners[id0], Xcorners[id1]);
        }

        /// <summary>
        /// For the edge v0 to v1, uses Liner.Angle360_ACW to measure the angle from that edge to
        /// every other wall leaving v0, then returns the smallest angle and 360 minus the largest.
        /// Example: angles 90 and 270 give (90, 90); a single angle of 120 gives (120, 240); no
        /// other wall gives (180, 180).
        /// </summary>
        public Vector2 GetCornerSideAngle(Vector3 v0, Vector3 v1)
        {
            List<Line3> cornerline = GetCornerLines(v0, v1);
            List<float> angles = new List<float>();
            for (int i = 0; i < cornerline.Count; i++)
            {
                float calFloat = Liner.Angle360_ACW(v1 - v0, cornerline[i].Vector);
                angles.Add(calFloat);
            }
            if (angles.Count == 0)
            {
                return Vector2.one * 180;
            }
            if (angles.Count == 1)
            {
                return new Vector2(angles[0], 360 - angles[0]);
            }
            angles.Sort();
            return new Vector2(angles[0], 360 - angles[angles.Count - 1]);
        }

        /// <summary>
        /// Finds walls with one end at v0 whose other end is not v1, and returns each one as a new
        /// line starting at v0, so angles are measured from the shared corner. Matching uses
        /// Vector3 equality, which Unity evaluates within a small tolerance.
        /// </summary>
        public List<Line3> GetCornerLines(Vector3 v0, Vector3 v1)
        {
            List<Line3> listline = new List<Line3>();
            foreach (KeyValuePair<long, Line3> item in XwallLines)
            {
                if (item.Value.StartPoint == v0 && item.Value.EndPoint != v1)
                {
                    listline.Add(new Line3(v0, item.Value.EndPoint));
                }
                else if (item.Value.EndPoint == v0 && item.Value.StartPoint != v1)
                {
                    listline.Add(new Line3(v0, item.Value.StartPoint));
                }
            }
            return listline;
        }

        /// <summary>
        /// Averages the raw corner coordinates and scales the result by 0.1, giving world x and z
        /// as the vector's x and y. Example: corners (0, 0) and (40, 20) give (2, 1). With no
        /// corners, the float division yields NaN components.
        /// </summary>
        public Vector2 GetHouseCenter()
        {
            Vector2 center = Vector2.zero;
            for (int i = 0; i < corners.Count; i++)
            {
                center.x = center.x + corners[i].x;
                center.y = center.y + corners[i].y;
            }
            return center / corners.Count * 0.1f;
        }
    }
    public class J_Corner
    {
        // LitJson (CreatRoom.Start) makes the objects it fills with a parameterless constructor.
        public J_Corner() { }
        public J_Corner(long id, float x, float y)
        {
            this.id = id;
            this.x = x;
            this.y = y;
        }
        public long id { get; set; }
        public float x { get; set; }
        public float y { get; set; }
        /// <summary>
        /// The tolerance is 0.2 in raw units on each axis, which becomes 0.02 after UpdateX applies
        /// its 0.1 scale.
        /// </summary>
        public bool IsSame(J_Corner _corner)
        {
            if (Mathf.Abs(_corner.x - x) < 0.2f && Mathf.Abs(_corner.y - y) < 0.2f)
            {
                return true;
            }
            return false;
        }
    }
    public class J_Wall
    {
        public J_Wall() { }
        public J_Wall(long id, long c1_id, long c2_id, float width, float height, bool isBearing)
        {
            this.id = id;
            this.c1_id = c1_id;
            this.c2_id = c2_id;
            this.width = width;
            this.height = height;
            this.isBearing = isBearing;
        }
        public long id { get; set; }
        public long c1_id { get; set; }// J_Corner
        public long c2_id { get; set; }// J_Corner
        public float width { get; set; }
        public float height { get; set; }
        public bool isBearing { get; set; }
    }
    public class J_Room
    {
        public long houseId { get; set; }                    // : 0, 房屋（户型）的唯一编码.
        public long id { get; set; }                         // : 0, 房间的唯一编码.
        public string roomName { get; set; }                 // : “”, 房间的名称.
        public List<long> corners { get; set; }              // : [] J_Corner.    (房间的多边形, 都是由相连的角落组成的.)
        public List<long> walls { get; set; }                // : [] J_Wall.      (包含有墙体的列表)
        public bool closed { get; set; }                     // : true ,   房间是否闭环.
        public string texFloor { get; set; }                 // : “” ,     地板材质.
        public Dictionary<string, int> wall2Textures { get; set; }      // : {} ,  墙体和纹理的对应关系.
        public string texFloorRotate { get; set; }           // : “”,      地板纹理旋转属性.


        /// <summary>
        /// The id comes from RectTool.GetTimeStamp, the same source J_House uses for houseId in its
        /// constructor.
        /// </summary>
        public J_Room()
        {
            id = RectTool.GetTimeStamp(false);
        }

        public J_Room(string roomName, List<long> corners, List<long> walls, bool closed, string texFloor)
        {
            id = RectTool.GetTimeStamp(false);
            this.roomName = roomName;
            this.corners = corners;
            this.walls = walls;
            this.closed = closed;
            this.texFloor = texFloor;
        }
    }
}
