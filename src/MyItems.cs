using Com.TheFallenGames.OSA.Core;
using Com.TheFallenGames.OSA.CustomParams;

/// <summary>
/// This is our ViewsHolder class extended from <see cref="BaseItemViewsHolder"/>.
/// Use it to hold references to your item views (cache references to avoid unnecessary GetComponent calls)
/// </summary>
public class MyItems : BaseItemViewsHolder
{
    internal Item item;

    public override void CollectViews()
    {
        base.CollectViews();
        // May be null. UpdateItem skips holders whose root lacks an Item.
        item = root.GetComponent<Item>();
    }
}
