/*
 * Search-suggestion button that passes its Text's content to PT_Search.OnSearching among the
 * parents when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_Search : MonoBehaviour
{
    public Button sure;
    public Text text;

    // Use this for initialization
    void Start()
    {
    }

    private void OnEnable()
    {
        // The text is read at click time, not when the listener is added.
        sure.onClick.AddListener(() => { GetComponentInParent<PT_Search>().OnSearching(text.text); });
    }

    private void OnDisable()
    {
        sure.onClick.RemoveAllListeners();
    }
}
