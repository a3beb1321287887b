using UnityEngine;

/// <summary>
/// Outline glow of a selected 3D goods, drawn by a HighlightingSystem.Highlighter on the same
/// object, set up as WallFloorEdit and ARGoods do theirs.
/// </summary>
public class HighGlow : MonoBehaviour
{
    public void lightOn()
    {
        var h = GetComponent<HighlightingSystem.Highlighter>();
        if (h == null)
        {
            h = gameObject.AddComponent<HighlightingSystem.Highlighter>();
            h.overlay = true;
            h.constant = true;
        }
        h.enabled = true;
    }

    public void lightOff()
    {
        var h = GetComponent<HighlightingSystem.Highlighter>();
        if (h != null)
        {
            h.enabled = false;
        }
    }
}
