/*
 * A category toggle that, when switched on, asks the parent PT_Goods to open its model_category,
 * unless SetOn(false) armed a one-time skip.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_GoodsThirdType : MonoBehaviour
{
    public Toggle ctog;
    private bool isTo = true;
    private model_category model_Category;

    private void OnEnable()
    {
        ctog.onValueChanged.AddListener((b) =>
        {
            if (b && isTo)
            {
                GetComponentInParent<PT_Goods>().OnThridTo(model_Category);
            }
            else
            {
                isTo = true;
            }
        });
    }

    private void OnDisable()
    {
        ctog.onValueChanged.RemoveAllListeners();
    }

    public void Init(model_category _model_Category)
    {
        model_Category = _model_Category;
    }

    /// <summary>
    /// With isTo false, turning an off toggle on makes the listener skip OnThridTo once and rearm
    /// isTo, so the change happens silently.
    /// </summary>
    public void SetOn(bool isTo = false)
    {
        this.isTo = isTo;
        ctog.isOn = true;
    }
}
