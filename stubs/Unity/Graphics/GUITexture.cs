// Stand-in for UnityEngine.GUITexture (the legacy GUI element), which src only requires as a component.
namespace UnityEngine
{
    public class GUITexture : Behaviour { }
}
