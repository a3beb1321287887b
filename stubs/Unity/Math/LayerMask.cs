// Stand-in for UnityEngine's LayerMask (engine math), written from the callers in src/ and the other stand-ins.
// The layer table stands in for the project's layer settings: Unity's built-in layers, then, from 8 up,
// every layer name that src uses.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            string[] project =
            {
                "3DObject_Wall", "3DObject_Furniture", "Ground", "2DObject_Floor", "3DObject_Floor",
                "Baseboard", "WallFloor", "AR_RayPlane", "3DObject_roof2", "ResourceAnimation",
            };
            for (int i = 0; i < project.Length; i++) n[8 + i] = project[i];
            return n;
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        // The layer index of a name, or -1 if no layer has it.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName) return i;
            }
            return -1;
        }
    }
}
