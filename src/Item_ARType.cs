/*
 * A toggle list entry that carries a type id and an optional caption. While enabled, turning its
 * Toggle on reports that id to the enclosing Scroll_ARGoods through SelectType. Init shows the
 * caption's icon only when a caption passes IsValid.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_ARType : MonoBehaviour
{
    [HideInInspector]
    public int id = -2;
    public Text label;
    public Image imgV;

    public void Init(int _id, string cont = "")
    {
        id = _id;
        if (label != null)
        {
            if (cont.IsValid())
            {
                label.text = cont;
                imgV.gameObject.SetActive(true);
            }
            else
            {
                imgV.gameObject.SetActive(false);

            }
        }
    }

    private void OnEnable()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(SetOn);
    }

    private void OnDisable()
    {
        GetComponent<Toggle>().onValueChanged.RemoveListener(SetOn);
    }

    private void SetOn(bool b)
    {
        if (b)
        {
            GetComponentInParent<Scroll_ARGoods>().SelectType(id);
        }
    }
}
