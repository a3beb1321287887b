/*
 * Page indicator for a pager. In togPoint style it keeps one active toggle per page under togPG,
 * reusing, hiding or instantiating copies of togobjG, and squeezes their spacing when they are too
 * wide. In togText style it writes "current/total" into togTT. ReSetTogs sets the page count and
 * then selects page 0. DoStyle on Start shows togobjT only in text style.
 */
using DG.Tweening;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyPage : MonoBehaviour
{
    public enum PageMode
    {
        data, pre
    }
    [Space(10)]
    public PageMode pageMode = PageMode.pre;
    public bool auto;
    public float autoWaitTime = 3;
    public float autoScrollTime = .2f;
    public List<Item_Page> mes;
    [Space(10)]
    public TogStyle togStyle;
    public Transform togPG;
    public GameObject togobjG;
    public float togSpacingG;

    public GameObject togobjT;
    public Text togTT;
    [HideInInspector]
    public int count = 0;

    private void DoStyle()
    {
        switch (togStyle)
        {
            case TogStyle.togPoint:
                togobjT.SetActive(false);
                break;
            case TogStyle.togText:
                togobjT.SetActive(true);
                break;
            default:
                break;
        }
    }
    void Start()
    {
        DoStyle();
    }
    public void SelectTog(int i)
    {
        switch (togStyle)
        {
            case TogStyle.togPoint:
                // Out-of-range indices are ignored.
                if (togPG.childCount > i && i >= 0)
                    togPG.GetChild(i).GetComponent<Toggle>().isOn = true;
                break;
            case TogStyle.togText:
                // The zero-based index is shown one-based: i 2 with count 5 gives "3/5".
                togTT.text = (i + 1) + "/" + count;
                break;
            default:
                break;
        }
    }

    public enum TogStyle
    {
        togPoint, togText
    }
    public void ReSetTogs(int _count)
    {
        count = _count;
        // A count of zero or less is stored, but the toggles, the text and the selection are left
        // untouched.
        if (count <= 0)
            return;
        switch (togStyle)
        {
            case TogStyle.togPoint:
                int toggGCount = togPG.childCount;
                // With 6 children and count 4, children 0-3 are active and 4-5 are hidden.
                if (toggGCount > count)
                {
                    for (int i = 0; i < toggGCount; i++)
                    {
                        if (i > count - 1)
                        {
                            if (togPG.GetChild(i).gameObject.activeInHierarchy)
                                togPG.GetChild(i).gameObject.SetActive(false);
                        }
                        else
                        {
                            if (!togPG.GetChild(i).gameObject.activeInHierarchy)
                                togPG.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    // With 2 children and count 5, both are shown and 3 new copies are
                    // instantiated.
                    for (int i = 0; i < toggGCount; i++)
                        togPG.GetChild(i).gameObject.SetActive(true);
                    for (int i = 0; i < count - toggGCount; i++)
                    {
                        var obj = Instantiate(togobjG, togPG);
                        obj.SetActive(true);
                    }
                }

                float PWidth = togPG.parent.GetComponent<RectTransform>().rect.width;
                float CWidth = togobjG.GetComponent<RectTransform>().rect.width;
                // Needed width is count*CWidth + (count-1)*spacing. For PWidth 200, CWidth 20,
                // togSpacingG 5 and count 11 that is 270, so spacing becomes 180/10 - 20 = -2 and
                // the toggles overlap slightly. When they fit, the layout group's current spacing
                // is left unchanged.
                if ((CWidth + togSpacingG) * (count - 1) + CWidth > PWidth)
                {
                    float s = ((PWidth - CWidth) / (count - 1)) - CWidth;
                    togPG.GetComponent<HorizontalLayoutGroup>().spacing = s;
                }
                break;
            case TogStyle.togText:
                break;
            default:
                break;
        }
        // After a rebuild the first page is selected.
        SelectTog(0);
    }
}
/// <summary>
/// Subclass that adds nothing to MyPage.
/// </summary>
public class MyPageA : MyPage
{

}
