/*
 * Stores a wall's centre-line start and end points; the constructor copies each vector component
 * by component.
 */
using UnityEngine;

namespace soldano
{
    //墙体中心线
    public struct WallCenterLine
    {
        public Vector3 Start;
        public Vector3 End;

        public WallCenterLine(Vector3 s, Vector3 e)
        {
            Start = new Vector3(s.x, s.y,s.z);
            End = new Vector3(e.x, e.y, e.z);
        }
    }
}
