/*
 * Builds a floor or ceiling GameObject from a polygon of vertices. Create(list, name, type)
 * records the name and type and stores the vertices in a winding chosen by type. Create(type) then
 * names and layers the object, adds components and a HouseTag, builds the mesh through Mesher and
 * loads a material from Resources. Type must be set before AddVertex runs, because the winding
 * test depends on it, and Init copies another FloorCeil's fields in that same order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace soldano
{
    public class FloorCeil : RoomPart
    {
        public List<RoomPart> RoomParts = new List<RoomPart>();
        public List<Vector3> FloorCeilVertex = new List<Vector3>();
        public float RotateAngle;
        public Vector3 MeshCenter;
        /// <summary>
        /// Default Resources path used for floors; CreateMaterial replaces it with the ceiling path
        /// when Type is Ceil.
        /// </summary>
        public string Material = "Apartment/mat/Floor/floor_b001";
        public override void Init(RoomPart part)
        {
            FloorCeil floor = part as FloorCeil;
            RoomId = part.RoomId;
            Type = part.Type;
            RotateAngle = floor.RotateAngle;
            AddVertex(floor.FloorCeilVertex);
            AddRoomPart(floor.RoomParts);
        }
        public GameObject Create(List<Vector3> floorVertex, string roomN, PartType partType)
        {
            RoomName = roomN;
            Type = partType;
            AddVertex(floorVertex);
            Create(Type);
            return gameObject;
        }

        public void SetMeshCenter(Vector3 meshCenter)
        {
            MeshCenter = meshCenter;
        }
        public override void Create(PartType type)
        {
            Type = type;
            CreateGameObject();
            CreateCommpent();
            CreateMesh(CreateMeshObject());
            CreateMaterial();
        }

        /// <summary>
        /// Orders the polygon by the sign of the y component of the cross product of the first two
        /// vertices: a ceiling keeps its order only when that sign is not positive, and a floor
        /// only when it is not negative. Example: vertices (1,0,0) then (0,0,1) give a y of -1, so
        /// a ceiling list stays as is and a floor list is reversed. The reversal acts on the
        /// caller's own list, and fewer than two vertices throws an index error.
        /// </summary>
        public void AddVertex(List<Vector3> vertex)
        {
            List<Vector3> vertexs = vertex;
            if (Type == PartType.Ceil)
            {
                if (Vector3.Cross(vertex[0], vertex[1]).y > 0)
                {
                    vertexs.Reverse();
                }
            }
            else
            {
                if (Vector3.Cross(vertex[0], vertex[1]).y < 0)
                {
                    vertexs.Reverse();
                }
            }
            FloorCeilVertex.AddRange(vertexs);
        }
        public void AddRoomPart(RoomPart part)
        {
            RoomParts.Add(part);
        }
        public void AddRoomPart(List<RoomPart> parts)
        {
            for (int i = 0; i < parts.Count; i++)
            {
                RoomParts.Add(parts[i]);
            }
        }
        void CreateGameObject()
        {
            //Create GameObject
            Layer = "3DObject_Floor";
            string name = "floor_" + RoomId;
            if (Type == PartType.Ceil)
            {
                name = "ceil_" + RoomId;
                Layer = "3DObject_roof2";
            }
            gameObject.layer = LayerMask.NameToLayer(Layer);
            gameObject.name = name;
        }
        void CreateCommpent()
        {
            AddCommpent();
            HouseTag ht = gameObject.AddComponent<HouseTag>();
            ht.PartType = Type;
        }
        void CreateMaterial()
        {
            if (Type == PartType.Ceil)
            {
                Material = "Apartment/mat/Ceil/ceil_001";
            }
            Material mat = Resources.Load(Material) as Material;
            gameObject.GetComponent<MeshRenderer>().material = mat;
        }
        /// <summary>
        /// After triangulating, the mesh normal is compared with world up and the mesh is flipped
        /// so that ceilings face down and floors face up, as a second check after the winding
        /// chosen in AddVertex.
        /// </summary>
        Mesh CreateMeshObject()
        {
            Mesh mesh = Mesher.CreateFloorMesh(FloorCeilVertex);
            Vector3 v = Mesher.GetMeshNormal(mesh);
            if (Type == PartType.Ceil)
            {
                //房顶网格如果朝上，则掉转
                if (Vector3.Dot(v, Vector3.up) > 0)
                {
                    mesh = Mesher.MeshReverse(mesh);
                }
            }
            else
            {
                //地板网格如果朝下，则掉转
                if (Vector3.Dot(v, Vector3.up) < 0)
                {
                    mesh = Mesher.MeshReverse(mesh);
                }
            }
            return mesh;
        }
    }
}
