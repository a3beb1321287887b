/*
 * Builds a roof GameObject from a polygon. AddVertex lifts the points to ceiling height. Create
 * adds components, triangulates the polygon through Mesher, sets the roof layer and name, then
 * loads the material from Resources. Init copies another roof's parts, vertices, material,
 * rotation and mesh, and always sets the type to Roof.
 */
using System.Collections.Generic;
using UnityEngine;

namespace soldano
{
    public class Roof : RoomPart
    {
        public List<RoomPart> RoomParts = new List<RoomPart>();
        public List<Vector3> vertex = new List<Vector3>();
        public string Material = "Apartment/mat/Ceil/ceil_001";        //材质名相对Resources的相对路径.
        public float RotateAngle;
        public Mesh Mesh;
        public Vector3 MeshCenter;
        public override void Create(PartType type)
        {
            AddCommpent();
            CreateGameObject();
            CreateMaterial();
            return;
        }
        public override void Init(RoomPart part)
        {
            Roof cl = part as Roof;
            RoomId = part.RoomId;
            Type = PartType.Roof;
            AddCeileingPart(cl.RoomParts);
            AddVertex(cl.vertex);
            Material = cl.Material;       //材质名相对Resources的相对路径.
            RotateAngle = cl.RotateAngle;
            Mesh = cl.Mesh;
        }
        public void SetMeshCenter(Vector3 meshCenter)
        {
            MeshCenter = meshCenter;
        }
        void AddCeileingPart(List<RoomPart> roofBasesList)
        {
            for (int i = 0; i < roofBasesList.Count; i++)
            {
                RoomParts.Add(roofBasesList[i]);
            }
        }
        /// <summary>
        /// Keeps the caller's list and rewrites its elements in place, so during Init the source
        /// roof's list is shared and changed as well. Input y becomes z, and input z plus 2.8
        /// becomes the height: (1, 2, 0) becomes (1, 2.8, 2).
        /// </summary>
        public void AddVertex(List<Vector3> _vertex)
        {
            vertex = _vertex;
            for (int i = 0; i < vertex.Count; i++)
            {
                vertex[i] = new Vector3(vertex[i].x, vertex[i].z + 2.8f, vertex[i].y) * 1;
            }
        }
        public void CreateMaterial()
        {
            Material mat = Resources.Load(Material) as Material;
            gameObject.GetComponent<MeshRenderer>().material = mat;
        }
        public void CreateGameObject()
        {
            Layer = "3DObject_roof2";
            CreateMesh(CreateMesh());
            gameObject.layer = LayerMask.NameToLayer(Layer);
            gameObject.name = "Roof" + RoomId;
        }
        /// <summary>
        /// Reverses the stored vertex list in place before triangulating, so each call flips the
        /// stored order; the mesh is then turned to face downward.
        /// </summary>
        Mesh CreateMesh()
        {
            vertex.Reverse();
            Mesh mesh = Mesher.CreateFloorMesh(vertex);
            Vector3 v = Mesher.GetMeshNormal(mesh);
            //房顶网格如果朝上，则掉转
            if (Vector3.Dot(v, Vector3.up) > 0)
            {
                mesh = Mesher.MeshReverse(mesh);
            }
            return mesh;
        }
    }
}
