// Stand-in for UnityEngine.RenderSettings, written from the callers in src/: the scene's lighting
// settings, kept as data.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
    }
}
