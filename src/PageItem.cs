/*
 * Holds the Item_Page component found on each page view's root.
 */
using Com.TheFallenGames.OSA.Core;
using UnityEngine;

public class PageItem : BaseItemViewsHolder
{
    internal Item_Page item;

    public override void CollectViews()
    {
        base.CollectViews();
        item = root.GetComponent<Item_Page>();
    }
}
