/*
 * Registers SetOn with the Toggle on the same object while enabled, and removes it on disable.
 */
using UnityEngine;

public class Item_TogDIYFurniture : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<UnityEngine.UI.Toggle>().onValueChanged.AddListener(SetOn);
    }
    private void OnDisable()
    {
        GetComponent<UnityEngine.UI.Toggle>().onValueChanged.RemoveListener(SetOn);
    }
    void SetOn(bool b)
    {

    }
}
