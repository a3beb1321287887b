using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets a label's text and widens the object to fit it, keeping the margin around the text.
/// </summary>
public class TextLength : MonoBehaviour
{
    public void Init(string str)
    {
        Text text = GetComponentInChildren<Text>(true);
        if (text == null)
            return;
        RectTransform rt = GetComponent<RectTransform>();
        float margin = text.transform == transform ? 0 : rt.rect.width - text.rectTransform.rect.width;
        text.text = str;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, text.preferredWidth + margin);
    }
}
