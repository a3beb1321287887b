using UnityEngine;

/// <summary>
/// A category toggle of UI_DIY_Furniture: a ToggleXX (look and SetOn) that shows a category's
/// name and, when switched on, shows that category's goods.
/// </summary>
public class ToggleX : ToggleXX
{
    private model_category model_Category;

    public void Init(model_category _model_Category)
    {
        model_Category = _model_Category;
        nameL.text = originalLabel = changedLabel = model_Category.category_name;
        AddAction((b) =>
        {
            if (b)
            {
                // A category stays chosen until a search or a favourites/other view clears it.
                UI_DIY_Furniture furniture = GetComponentInParent<UI_DIY_Furniture>();
                furniture.SelectedType(true);
                furniture.OnGoodsType(model_Category.category_id);
            }
        });
    }
}
