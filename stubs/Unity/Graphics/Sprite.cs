// Stand-in for UnityEngine.Sprite, written from the callers in src/ and the other stand-ins: a rect of
// a texture with a pivot.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom left corner.
        public Vector2 pivot { get; private set; }

        // The pivot is given normalized (0..1 of the rect), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { name = "", texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size) };
    }
}
