/*
 * On each click of the Button on its own object, deactivates obj if it is set and active in the
 * hierarchy; the object must have a Button component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Close : MonoBehaviour
{
    public GameObject obj;//需要关闭的物体

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }
    private void OnClick()
    {
        if (obj && obj.activeInHierarchy)
        {
            obj.SetActive(false);
        }
    }
}
