/*
 * Keeps a MonoBehaviour copy of a J_Room and builds geometry for that room from the house
 * registered in HouseLib under its houseId. CreateFloor and CreateCeil look up corner positions in
 * that house's Xcorners, orient the polygon and hand it to a new FloorCeil. Create rebuilds scaled
 * corner positions from the house's raw corners and makes one Wall per corner edge under a new
 * parent object. Init must run first, because all three methods read the copied corner list and
 * house id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace soldano
{
    public class Room : MonoBehaviour
    {
        public long houseId;
        public long id;
        public List<long> corners;
        public List<long> walls;
        public bool closed;
        public Dictionary<string, int> wall2Textures;
        private List<Vector3> v3List; //房间的角点, 用于生成墙体.
        public string roomName = "";
        public string texFloor = "";
        public string texFloorRotate = "";
        public List<RoomPart> RoomParts = new List<RoomPart>();
        /// <summary>
        /// Set by Init; CreateFloor and CreateCeil read corner ids from this record rather than
        /// from the copied corners field.
        /// </summary>
        public J_Room room = new J_Room();
        public List<J_Wall> RoomWalls = new List<J_Wall>();
        // AddComponent needs a parameterless constructor; Init fills an attached component.
        public Room() { }
        public Room(J_Room rooms)
        {
            room = rooms;
            id = rooms.id;
            houseId = rooms.houseId;
            roomName = rooms.roomName;
            corners = rooms.corners;
            walls = rooms.walls;
            closed = rooms.closed;
            texFloor = rooms.texFloor;
            wall2Textures = rooms.wall2Textures;
            texFloorRotate = rooms.texFloorRotate;
        }
        public void Init(J_Room rooms)
        {
            room = rooms;
            id = rooms.id;
            houseId = rooms.houseId;
            roomName = rooms.roomName;
            corners = rooms.corners;
            walls = rooms.walls;
            closed = rooms.closed;
            texFloor = rooms.texFloor;
            wall2Textures = rooms.wall2Textures;
            texFloorRotate = rooms.texFloorRotate;
        }
        /// <summary>
        /// The polygon is reversed if its normal points down, so the list handed to FloorCeil faces
        /// up; FloorCeil.AddVertex then applies its own winding test.
        /// </summary>
        public GameObject CreateFloor()
        {
            GameObject floor = new GameObject();
            List<Vector3> cornervs = new List<Vector3>();
            List<long> roomCorners = room.corners;
            for (int i = 0; i < roomCorners.Count; i++)
            {
                cornervs.Add(X_Singleton<HouseLib>.Instance.houses[houseId].Xcorners[roomCorners[i]]);
            }
            if (Vector3.Dot(Mesher.GetMeshNormal(cornervs), Vector3.up) < 0)
            {
                cornervs.Reverse();
            }
            return floor.AddComponent<FloorCeil>().Create(cornervs, room.roomName, PartType.Floor);
        }
        /// <summary>
        /// Corners are raised by height, which defaults to 2.8 like the roof offset, and the
        /// polygon is reversed if its normal points up, so the ceiling faces down.
        /// </summary>
        public GameObject CreateCeil(float height = 2.8f)
        {
            GameObject floor = new GameObject();
            List<Vector3> cornervs = new List<Vector3>();
            List<long> roomCorners = room.corners;
            for (int i = 0; i < roomCorners.Count; i++)
            {
                cornervs.Add(X_Singleton<HouseLib>.Instance.houses[houseId].Xcorners[roomCorners[i]] + Vector3.up * height);
            }
            if (Vector3.Dot(Mesher.GetMeshNormal(cornervs), Vector3.up) > 0)
            {
                cornervs.Reverse();
            }
            return floor.AddComponent<FloorCeil>().Create(cornervs, room.roomName, PartType.Ceil);
        }
        /// <summary>
        /// Each corner id is found by a linear search of the house's raw corners, and an id with no
        /// match yields the origin. Positions are scaled by 0.1, as in Xcorners. RoomWalls receives
        /// the whole house's wall list, not only this room's walls.
        /// </summary>
        public GameObject Create()
        {
            GameObject room = new GameObject();
            room.name = roomName;
            List<Vector3> v3List = new List<Vector3>();
            List<J_Corner> Jcorners = X_Singleton<HouseLib>.Instance.houses[this.houseId].corners;
            List<J_Wall> walls = X_Singleton<HouseLib>.Instance.houses[this.houseId].walls;
            this.RoomWalls = walls;
            for (int i = 0; i < this.corners.Count; i++)
            {
                Vector3 jcorner = Vector3.zero;
                for (int j = 0; j < Jcorners.Count; j++)
                {
                    if (Jcorners[j].id == this.corners[i])
                    {
                        jcorner = new Vector3(Jcorners[j].x, 0, Jcorners[j].y);
                    }
                }
                v3List.Add(jcorner * 0.1f);
            }
            this.v3List = v3List;
            List<GameObject> wallsStand = CreateAllWall();
            for (int i = 0; i < wallsStand.Count; i++)
            {
                wallsStand[i].transform.parent = room.transform;
            }
            return room;
        }
        /// <summary>
        /// Makes one wall per corner: wall i runs from corner i to corner i+1, and a line from
        /// corner i back to i-1 and a line from i+1 to i+2 are passed alongside it. Example with
        /// four corners and i = 3: the wall spans corner 3 to corner 0, and the lines are 3 to 2
        /// and 0 to 1.
        /// </summary>
        private List<GameObject> CreateAllWall()
        {
            List<GameObject> gameObjects = new List<GameObject>();
            for (int i = 0; i < v3List.Count; i++)
            {
                int length = this.v3List.Count;
                GameObject wallgb = new GameObject();
                Line3 wallline = new Line3(v3List[RectIntOut(length, i)], v3List[RectIntOut(length, i - 1)]);
                Line3 preline = new Line3(v3List[RectIntOut(length, i + 1)], v3List[RectIntOut(length, i + 2)]);
                wallgb.AddComponent<Wall>().Init(v3List[RectIntOut(length, i)], v3List[RectIntOut(length, i + 1)], wallline, preline, 0.2f, 0);
                wallgb.GetComponent<Wall>().CreateWallPlane();
                wallgb.GetComponent<Wall>().Create(PartType.Wall);
                gameObjects.Add(wallgb);
            }
            return gameObjects;
        }
        /// <summary>
        /// Wraps an index into 0..max-1 by adding or subtracting max until it fits: with max 4, -1
        /// gives 3 and 5 gives 1. max must be positive.
        /// </summary>
        private int RectIntOut(int max, int n)
        {
            if (n < 0)
            {
                return RectIntOut(max, n + max);
            }
            if (n > max - 1)
            {
                return RectIntOut(max, n - max);
            }
            return n;
        }
        /// <summary>
        /// Only parts typed Wall, Floor or Roof are stored; WallPlane, Ceil and any other type are
        /// ignored.
        /// </summary>
        public void AddRoomBase(RoomPart part)
        {
            switch (part.Type)
            {
                case PartType.Wall:
                    AddPart(part as Wall);
                    break;
                case PartType.Floor:
                    AddPart(part as FloorCeil);
                    break;
                case PartType.Roof:
                    AddPart(part as Roof);
                    break;
                case PartType.WallPlane:
                    break;
                case PartType.Ceil:
                    break;
                default:
                    break;
            }
        }
        public void DestoryRoom()
        {
        }
        void AddPart(RoomPart part)
        {
            RoomParts.Add(part);
        }
    }
}
