/*
 * Builds a vertical stack of text paragraphs and images under the content transform from a list of
 * GTexts entries, cloning the text template or the image template for each entry. Init clears the
 * old children and creates each entry at its list index. After every change, RectHeight lays the
 * active children out top to bottom and resizes this object's RectTransform. Image entries load
 * asynchronously through ImageLoad on TaskMgr, so their final size and the layout settle only when
 * the texture callback runs. OnHeightChange reports the total height whenever it changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[AddComponentMenu("UI/GText", 37)]
public class GText : MonoBehaviour
{
    [SerializeField]
    private Transform content;
    [SerializeField]
    private GameObject textObj;
    [SerializeField]
    private GameObject rawImageObj;

    /// <summary>
    /// Padding, packed as x = left inset, y = right inset, z = space above the first child, w =
    /// space after the stack. With all four at 20, space 20 and one child 100 high, the height is
    /// 20 + 100 + 20 + 20 = 160.
    /// </summary>
    public Vector4 rectT = Vector4.one * 20;
    /// <summary>
    /// Gap added after every active child, the last one included.
    /// </summary>
    public float space = 20;
    /// <summary>
    /// When lessBold is set, text entries shorter than lessBoldCount characters are bolded. For
    /// example, "Title" (5 characters) is bolded when the count is 6.
    /// </summary>
    public bool lessBold = false;
    public int lessBoldCount = 6;
    [Space(10)]
    public bool isScreenWidth = true;
    public E_float OnHeightChange = new E_float();

    public class E_float : UnityEvent<float> { }
    /// <summary>
    /// Height last applied; only a different value triggers a resize and the event.
    /// </summary>
    private float currheight = 0;

    void Start()
    {
        // The text template stretches across the top edge, so its width follows the content.
        // Images are anchored at the top centre. Clones made after Start take these anchors from
        // the template.
        if (textObj)
        {
            textObj.GetComponent<RectTransform>().anchorMin = Vector2.up;
            textObj.GetComponent<RectTransform>().anchorMax = Vector2.one;
            textObj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
        }
        if (rawImageObj)
        {
            rawImageObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1);
            rawImageObj.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1);
            rawImageObj.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// A null list leaves the current children in place. Otherwise all old children go before the
    /// rebuild, and entry i is placed at sibling index i, so the order follows the list even when
    /// images finish later.
    /// </summary>
    public void Init(List<GTexts> gTexts)
    {
        if (gTexts == null)
            return;

        Clear();

        for (int i = 0; i < gTexts.Count; i++)
        {
            // GorT true treats content as an image path or URL; false treats it as text.
            if (gTexts[i].GorT)
                InitG(gTexts[i], i);
            else
                InitText(gTexts[i], i);

        }


    }

    void InitText(GTexts gTexts, int n)
    {
        if (textObj == null)
            return;
        
        GameObject textobj_temp = GameObject.Instantiate(textObj, content);
        textobj_temp.name = "GTt_" + n;
        textobj_temp.transform.SetSiblingIndex(n);
        textobj_temp.SetActive(true);

        // For an indented entry, two characters in a fully transparent colour are put before the
        // text. The Replace below repeats this after each newline, so every line gets the same
        // indent.
        string space11 = gTexts.space ? "<color=#FFFFFF00>一一</color>" : "";

        string str = space11 + gTexts.content;
        // A bolded entry is wrapped in rich-text b tags, with the indent kept outside them.
        if (gTexts.bold || (gTexts.content.Length < lessBoldCount && lessBold))
            str = space11 + "<b>" + gTexts.content + "</b>";

        str = str.Replace("\n", "\n" + space11);

        textobj_temp.GetComponent<Text>().fontSize = gTexts.fontsize;
        // The finished rich-text string is handed to the TextLength component.
        textobj_temp.GetComponent<TextLength>().Init(str);

        var rect = textobj_temp.GetComponent<Text>().rectTransform.rect;

        // Runs after the text is set. It insets the right edge by rectT.y and the left edge by
        // rectT.x and keeps both vertical offsets.
        textobj_temp.GetComponent<Text>().rectTransform.offsetMax = new Vector2(-rectT.y, textobj_temp.GetComponent<Text>().rectTransform.offsetMax.y);
        textobj_temp.GetComponent<Text>().rectTransform.offsetMin = new Vector2(rectT.x, textobj_temp.GetComponent<Text>().rectTransform.offsetMin.y);

        RectHeight();

    }

    void InitG(GTexts gTexts, int n)
    {
        if (rawImageObj == null)
            return;
        
        // Runs before the clone exists, so the returned height is the y where the new image
        // starts.
        float height = RectHeight();

        GameObject imgobj_temp = GameObject.Instantiate(rawImageObj, content);
        imgobj_temp.name = "GTg_" + n;
        imgobj_temp.transform.SetSiblingIndex(n);
        imgobj_temp.GetComponent<RectTransform>().anchoredPosition = new Vector2(imgobj_temp.GetComponent<RectTransform>().anchoredPosition.x, -height);
        imgobj_temp.SetActive(true);

        // The callback checks the clone still exists because Clear may destroy it while the load
        // runs. A null texture keeps the template size, but the layout is still rerun.
        TaskMgr.Instance.AddIE(UTool.NewId, ImageLoad.LoadImageIE(UTool.Directory_Cache, "GText", gTexts.content, (sp) =>
        {
            if (imgobj_temp != null && imgobj_temp.GetComponent<RawImage>() != null)
            {
                imgobj_temp.GetComponent<RawImage>().texture = sp;
                if (sp != null)
                    RectSize(imgobj_temp.GetComponent<RawImage>(), new Vector2(sp.width, sp.height));
                RectHeight();
            }

            sp = null;

        },
        true)
        );

        return;
    }

    public void Clear()
    {
        foreach (Transform item in content)
        {
            // Destroy only takes effect at the end of the frame. Deactivating first makes
            // RectHeight, which counts only active children, ignore them at once.
            item.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(item.gameObject);
        }
        RectHeight();
    }

    /// <summary>
    /// Walks the children in sibling order and places each active one at the running height. It
    /// returns the total without w but with the trailing gap, which InitG uses as the next start
    /// position.
    /// </summary>
    float RectHeight()
    {
        float height = rectT.z;
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).gameObject.activeInHierarchy)
            {
                content.GetChild(i).GetComponent<RectTransform>().anchoredPosition = new Vector2(content.GetChild(i).GetComponent<RectTransform>().anchoredPosition.x, -height);
                height += content.GetChild(i).GetComponent<RectTransform>().rect.height + space;
            }
        }

        // Exact float comparison. The resize and the event happen only when the total differs from
        // the last one.
        if (currheight != height + rectT.w)
        {
            currheight = height + rectT.w;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currheight);
            OnHeightChange?.Invoke(currheight);
        }

        return height;
    }

    void RectSize(RawImage rawImage, Vector2 size)
    {
        // Available width is the content width minus both side insets. With content 400 wide and
        // insets of 20, that is 360: a 720x480 image becomes 360x240. When isScreenWidth is false,
        // a 200x100 image stays 200x100.
        var rect = content.GetComponent<RectTransform>().rect.width - rectT.x - rectT.y;
        Vector2 vector;
        if (isScreenWidth)
        {
            vector = rect * size / size.x;
        }
        else
        {
            vector = rect > size.x ? size : rect * size / size.x;
        }
        rawImage.rectTransform.sizeDelta = vector;
    }

}
