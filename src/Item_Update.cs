/*
 * Pull-to-refresh indicator that re-anchors itself to its parent's top edge for a positive pull
 * and to the bottom edge otherwise, at y 0, keeping its horizontal position.
 */
using Com.TheFallenGames.OSA.Util.PullToRefresh;


using UnityEngine;
using UnityEngine.UI;

public class Item_Update : PullToRefreshGizmo
{
    public GameObject mRoot;
    public Text mText;
    public GameObject mArrow;
    public GameObject mWaitingIcon;

    public override void OnPull(double power)
    {
        base.OnPull(power);
        // Math.Sign returns 0 for zero power, so zero takes the bottom branch.
        if (System.Math.Sign(power) > 0)
        {
            // Anchors (0,1)-(1,1) with a top-centre pivot stretch it across the full width, flush
            // with the top edge.
            GetComponent<RectTransform>().anchorMin = Vector2.up;
            GetComponent<RectTransform>().anchorMax = Vector2.one;
            GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, 0);
        }
        else
        {
            // Anchors (0,0)-(1,0) with a bottom-centre pivot stretch it across the full width,
            // flush with the bottom edge.
            GetComponent<RectTransform>().anchorMin = Vector2.zero;
            GetComponent<RectTransform>().anchorMax = Vector2.right;
            GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0);
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, 0);
        }
    }
}
