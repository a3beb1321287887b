/*
 * Creates RoomPart components of a fixed type on GameObjects. Factory stores a PartType, and
 * Imp<T>.Create returns the T already on the object or adds a new one, so repeated calls hand back
 * the existing component.
 */
using UnityEngine;

namespace soldano
{
    public abstract class Factory
    {
        private PartType type;
        public Factory(PartType _type)
        {
            type = _type;
        }
        public PartType Type
        {
            set { type = value; }
            get { return type; }
        }
        public abstract RoomPart Create(GameObject go, PartType type);
    }

    public class Imp<T> : Factory where T : RoomPart, new()
    {
        public Imp(PartType type) : base(type) { }

        public override RoomPart Create(GameObject go, PartType type)
        {
            RoomPart _part;
            if (go.GetComponent<T>())
                _part = go.GetComponent<T>();
            else
                _part = go.AddComponent<T>();
            return _part;
        }
    }
}
