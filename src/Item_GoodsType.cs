/*
 * A category tile that looks up its category's image URL by id and fetches the picture through
 * TaskMgr under a name built from the id. It then scales the picture up to cover its parent.
 * Clicking forwards the id to an enclosing PT_GoodsType. If the tile was disabled before the
 * picture arrived, OnEnable retries the load once Init has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_GoodsType : Item_H
{
    public RawImage image;
    public Text cName;
    public Text eName;

    /// <summary>
    /// Stays true until Init finishes, so an OnEnable before any Init never starts a load.
    /// </summary>
    private bool first = true;
    private bool loaded;
    private bool loadedImg;
    private string url = "";
    private int catid = -1;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GetComponentInParent<PT_GoodsType>())
            {
                GetComponentInParent<PT_GoodsType>().ToGoods(catid);
            }
        });

        if (!loadedImg && !first && url.IsValid())
        {
            LoadImg();
        }
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public override void Init<T>(T _id)
    {
        loadedImg = false;
        catid = _id.ToInt();
        model_category category_C = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryById_S(catid);
        // When the lookup returns null, url keeps the value from the previous Init and that image
        // is loaded again.
        if (category_C != null)
        {
            url = category_C.img;
        }
        if (url.IsValid())
        {
            LoadImg();
        }
        else
        {
            image.texture = null;
        }
        first = false;
    }

    private void LoadImg()
    {
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIEX(id, ImageLoad.LoadImageIE(UTool.Directory_Cache, "GoodsType_A_" + catid, url, (sp) =>
        {
            if (sp != null && image != null)
            {
                image.texture = sp;
                loadedImg = true;
                image.SetNativeSize();
                SetSize();
            }
        }), 4);
    }

    private void SetSize()
    {
        Vector2 size0 = image.transform.parent.GetComponent<RectTransform>().rect.size;
        Vector2 size = image.GetComponent<RectTransform>().rect.size;

        // Only enlarges, matching the side with the smaller ratio so the image covers the parent;
        // e.g. an image of 100x50 in a parent of 200x200 has ratios 0.5 and 0.25, so it is scaled
        // by 200/50 = 4 to 400x200.
        if (size.x < size0.x || size.y < size0.y)
        {
            Vector2 vv = size.x / size0.x > size.y / size0.y ? size * size0.y / size.y : size * size0.x / size.x;
            image.GetComponent<RectTransform>().sizeDelta = vv;
        }
    }
}
