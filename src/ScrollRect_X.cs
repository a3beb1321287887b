using UnityEngine.UI;

/// <summary>
/// The app's scroll view; goods list items look it up among their parents.
/// </summary>
public class ScrollRect_X : ScrollRect
{
}
