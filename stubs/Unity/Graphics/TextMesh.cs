// Stand-in for UnityEngine.TextMesh, written from the callers in src/: the text it would show.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
