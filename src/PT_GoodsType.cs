/*
 * Shows a tabbed picker of goods filters: three tabs switch one scroll list between category,
 * style and space ids, and picking an id opens the goods panel filtered by it. Start loads all
 * three id lists from the database once, then CreatType turns the template object into tab 0 and
 * clones it for the other tabs. OnSelecteType animates the tab underlines, swaps the list data,
 * and stores the goodsType key that ToGoods later uses to build its filter. The search button
 * opens the search panel; its listener lives only while the panel is enabled, while the tab
 * listeners stay until the object is destroyed.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine; using UnityEngine.UI;

public class PT_GoodsType : X_UIBase
{
    public new const string UIName = "pt_goodstype";
    public Button searchB;
    public Button camB;
    public OSA_Scroll_Simple osa;
    public GameObject type;
    public Color oldColor, newColor;

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);
        searchB.onClick.AddListener(OnSearchBtn);

        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetRootMenu(FunctionType.Category);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        searchB.onClick.RemoveListener(OnSearchBtn);
    }
    void OnDestroy()
    {
        // Tab listeners are added once in CreatType and removed only here, unlike the search
        // listener, which follows the enable and disable cycle.
        for (int i = 0; i < listType.Count; i++)
        {
            listType[i].onClick.RemoveAllListeners();
        }
    }
    protected override void Start()
    {
        base.Start();
        // The three id lists are loaded once here; later tab switches reuse them without querying
        // again. The style ids feed the Style tab and the space ids feed the Space tab.
        goodsTypes = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsCategoryType("goodsJJCategoryShop");
        goodsStyles = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(1);
        goodsSpace = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(2);
        // The list starts on category ids, which matches tab 0 being highlighted and goodsType's
        // default value.
        osa.Init<int>(goodsTypes, 1);
        CreatType();
    }

    /// <summary>
    /// This is the underline width per label character. With 45 and a two-character label, the
    /// underline is 90 wide.
    /// </summary>
    public float Zlength = 45f;
    List<Button> listType = new List<Button>();
    FurnitureMode.GoodsType goodsType = FurnitureMode.GoodsType.GoodsType;
    List<int> goodsTypes = new List<int>();
    List<int> goodsStyles = new List<int>();
    List<int> goodsSpace = new List<int>();
    /// <summary>
    /// Holds the index of the last tab chosen through OnSelecteType. It is -1 until the first
    /// click, so even clicking the pre-highlighted tab 0 runs a full switch.
    /// </summary>
    int typeId = -1;
    void CreatType()
    {
        List<string> types = new List<string>() { "品类", "风格", "空间" };
        // The template itself becomes tab 0 and is styled as active. Its underline width is
        // Zlength times the first label's length.
        Vector2 tsize = type.GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta;
        tsize.x = Zlength * types[0].Length;
        type.GetComponentInChildren<Text>().text = types[0];
        type.GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = tsize;
        type.GetComponentInChildren<Text>().color = newColor;
        type.GetComponentInChildren<Image>().enabled = true;
        type.GetComponent<Button>().onClick.AddListener(() => { OnSelecteType(0); });
        listType.Add(type.GetComponent<Button>());
        for (int i = 1; i < types.Count; i++)
        {
            // j copies i so each click closure keeps its own tab index rather than the loop
            // variable's final value.
            int j = i;
            Vector2 size = type.GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta;
            size.x = Zlength * types[0].Length;
            // Each clone goes under the template's parent and starts styled as inactive, with grey
            // text and a hidden underline.
            GameObject g = Instantiate(type);
            g.transform.SetParent(type.transform.parent);
            g.GetComponentInChildren<Text>().text = types[i];
            g.GetComponentInChildren<Text>().color = oldColor;
            g.GetComponentInChildren<Image>().GetComponent<RectTransform>().sizeDelta = size;
            g.GetComponentInChildren<Image>().enabled = false;
            g.GetComponent<Button>().onClick.AddListener(() => { OnSelecteType(j); });
            listType.Add(g.GetComponent<Button>());
        }
    }
    public void ToGoods(int id)
    {
        // Builds a one-entry filter keyed by the current tab's goodsType. For example, id 7 chosen
        // on the Style tab becomes {Style: [7]}, which is passed to the pt_goods panel.
        Dictionary<FurnitureMode.GoodsType, List<int>> goodsTypeIds = new Dictionary<FurnitureMode.GoodsType, List<int>>();
        goodsTypeIds.Add(goodsType, new List<int>() { id });

        GoodsMode goodsMode = new GoodsMode(goodsTypeIds);
        new X_UIDo().Message("pt_goods", goodsMode).UISet(false, false, true).UIInit(X_UIAnchorType.stretchAll)
            .UIEnter(true).Del();
    }
    void OnSearchBtn()
    {
        new X_UIDo().Message("pt_search").UISet(false, true).UIInit(X_UIAnchorType.stretchAll)
            .UIEnter(true).Del();
    }
    void OnSelecteType(int n)
    {
        // A repeated click on the current tab is ignored, so the list is not rebuilt and the
        // animation does not restart.
        if (typeId == n) return;
        typeId = n;
        for (int i = 0; i < listType.Count; i++)
        {
            if (i == n)
            {
                // The chosen tab's underline starts at zero width and grows to full width over 0.3
                // s.
                listType[i].GetComponentInChildren<Image>().transform.localScale = new Vector3(0, 1, 1);
                listType[i].GetComponentInChildren<Text>().color = newColor;
                listType[i].GetComponentInChildren<Image>().enabled = true;
                listType[i].GetComponentInChildren<Image>().GetComponent<RectTransform>().DOScaleX(1, 0.3f);
            }
            else if (listType[i].GetComponentInChildren<Image>().enabled)
            {
                // Only tabs whose underline is still visible are shrunk. Each image is disabled
                // after its 0.3 s tween, and j pins the index for that delayed callback.
                int j = i;
                listType[i].GetComponentInChildren<Text>().color = oldColor;
                listType[i].GetComponentInChildren<Image>().GetComponent<RectTransform>().DOScaleX(0, 0.3f).OnComplete(() =>
                {
                    listType[j].GetComponentInChildren<Image>().enabled = false;
                });
            }

        }
        // The switch also changes the key ToGoods uses. An index outside 0–2 leaves both the key
        // and the list as they were.
        switch (n)
        {
            case 0:
                goodsType = FurnitureMode.GoodsType.GoodsType;
                osa.Init(goodsTypes, 1);
                break;
            case 1:
                goodsType = FurnitureMode.GoodsType.Style;
                osa.Init(goodsStyles, 1);
                break;
            case 2:
                goodsType = FurnitureMode.GoodsType.Space;
                osa.Init(goodsSpace, 1);
                break;
        }
    }
}
