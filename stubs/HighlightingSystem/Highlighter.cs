// Stand-in for HighlightingSystem's Highlighter and HighlightingRenderer components, written from
// the callers in src/. They are a renderer effect: they keep their settings and draw nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        // Drawn over other objects, not hidden by them.
        public bool overlay;
        // Lit all the time, not only while hovered.
        public bool constant;
    }

    // Put on a camera, it draws the highlighted objects in that camera's view.
    public class HighlightingRenderer : MonoBehaviour
    {
    }
}
