/*
 * Holds points, a material path, a rotation and a mesh center for a room part; Init copies only
 * the room id, type and rotation from another Part, and Create builds nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace soldano
{
    public class Part : RoomPart
    {
        public List<Vector3> Points = new List<Vector3>();
        public string Material = "Apartment/mat/Floor/floor_b001";
        public float RotateAngle;
        public Vector3 MeshCenter;
        public override void Init(RoomPart part)
        {
            var p = part as Part;
            RoomId = p.RoomId;
            Type = p.Type;
            RotateAngle = p.RotateAngle;
        }
        public void SetMeshCenter(Vector3 meshCenter)
        {
            MeshCenter = meshCenter;
        }

        public override void Create(PartType type)
        {
        }
    }
}
