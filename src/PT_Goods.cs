/*
 * Runs the goods list screen, which opens with a GoodsMode filter. Init accepts the message, and
 * StartLoadIE picks the starting category from the filter (goods type first, then style, then
 * space). It then fills the title, the third-level category scroll and the two filter dropdowns,
 * and loads the goods. Dropdown picks (OnTypeChange), third-level clicks (OnThridTo) and the sort
 * dropdown (OnSort) each edit either the shared goodsMode dictionary or goodsList. Filter edits go
 * through OnOverrideGoods, which queries X_SqlMgr only when the filter differs from the last
 * snapshot. Clicking a goods item opens PT_GoodsCase for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PT_Goods : X_UIBase
{
    public const string UIName = "pt_goods";

    public OSA_Scroll_Simple osaScrlol;
    public UI_GoodsThirdTypeScroll uI_GoodsThirdTypeScroll;
    public Button backBtn;
    public Dropdown matDropdown;
    public Dropdown styleTDropdown;
    public Dropdown paixuDropdown;
    float her = 350;
    /// <summary>
    /// The goods currently shown; OnSort replaces it with a reordered list.
    /// </summary>
    List<model_goods> goodsList = new List<model_goods>();

    /// <summary>
    /// The live filter: a dictionary from filter type to category ids, plus the search state.
    /// </summary>
    GoodsMode goodsMode = new GoodsMode();
    /// <summary>
    /// Category ids behind styleTDropdown's options. They are offset by one, because option 0 is a
    /// heading.
    /// </summary>
    List<int> styleTs = new List<int>();
    /// <summary>
    /// Material ids behind matDropdown's options, offset by one in the same way.
    /// </summary>
    List<int> mats = new List<int>();
    /// <summary>
    /// Last chosen index per filter type, written by OnTypeChange.
    /// </summary>
    Dictionary<FurnitureMode.GoodsType, int> modelType = new Dictionary<FurnitureMode.GoodsType, int>();
    public Text title;
    bool firstOpen = true;

    const int itemCountPerRow = 2;
    int goodsType;
    int space;

    /// <summary>
    /// Filter key that the starting category came from; OnThridTo replaces this key.
    /// </summary>
    FurnitureMode.GoodsType currGoodsType = FurnitureMode.GoodsType.Space;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);

        // Back steps out of this screen through X_UIEnterMgr's undo.
        backBtn.onClick.AddListener(delegate () {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();
        });

        matDropdown.onValueChanged.AddListener((a) => OnTypeChange(a, FurnitureMode.GoodsType.Mat));
        // Opened by style, this dropdown lists goods types (AddDropIE), so its pick filters by goods type.
        styleTDropdown.onValueChanged.AddListener((a) => OnTypeChange(a, currGoodsType == FurnitureMode.GoodsType.Style ? FurnitureMode.GoodsType.GoodsType : FurnitureMode.GoodsType.Style));
        paixuDropdown.onValueChanged.AddListener(OnSort);

        firstOpen = false;
    }
    protected override void OnDisable()
    {
        base.OnDisable();

        // Clearing all the listeners balances the additions in OnEnable, so re-enabling does not
        // double them.
        backBtn.onClick.RemoveAllListeners();
        matDropdown.onValueChanged.RemoveAllListeners();
        styleTDropdown.onValueChanged.RemoveAllListeners();
        paixuDropdown.onValueChanged.RemoveAllListeners();
    }

    protected override void Start()
    {
        base.Start();

    }

    public override void Init()
    {
        base.Init();

        // Init stops when the message is invalid, when it is not a GoodsMode, or when its
        // goodsMode and SearchStr equal the current ones under ==, which keeps the list already
        // shown.
        if (!mCommand.IsMsgValid())
        {
            return;
        }

        GoodsMode goodsMode_t = mCommand.MsgBody() as GoodsMode;
        if (goodsMode_t == null)
        {
            return;
        }

        if (goodsMode != null &&
            goodsMode.goodsMode == goodsMode_t.goodsMode &&
            goodsMode.SearchStr == goodsMode_t.SearchStr)
        {
            return;
        }

        goodsMode = goodsMode_t;

        StartCoroutine(StartLoadIE());

        // Adds one flag per sort option, each starting as true; OnSort flips them.
        for (int i = 0; i < paixuDropdown.options.Count; i++)
        {
            sort.Add(true);
        }

    }
    int startTypeId = -1;
    System.Collections.IEnumerator StartLoadIE()
    {
        // Starts 0.2 s after Init, then steps across frames.
        yield return new WaitForSeconds(0.2f);

        //获取当前 goods类型
        startTypeId = -1;
        bool isStyle = false;
        // Only the first id in the chosen list is used. With no ids of any of the three kinds,
        // startTypeId stays -1 and the title and category lookups use -1.
        if (goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.GoodsType) && goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType].Count > 0)
        {
            startTypeId = goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType][0];
            currGoodsType = FurnitureMode.GoodsType.GoodsType;
        }
        else if (goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.Style) && goodsMode.goodsMode[FurnitureMode.GoodsType.Style].Count > 0)
        {
            startTypeId = goodsMode.goodsMode[FurnitureMode.GoodsType.Style][0];
            isStyle = true;
            currGoodsType = FurnitureMode.GoodsType.Style;
        }
        else if (goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.Space) && goodsMode.goodsMode[FurnitureMode.GoodsType.Space].Count > 0)
        {
            startTypeId = goodsMode.goodsMode[FurnitureMode.GoodsType.Space][0];
            currGoodsType = FurnitureMode.GoodsType.Space;
        }
        // When the page opened by style, the second dropdown lists the shop's goods types
        // (goodsJJCategoryShop, the 品类 tab's list) under the heading 空间 instead of styles.
        StartCoroutine(AddDropIE(isStyle));

        yield return null;

        //设置标题
        if (title)
        {
            // A search shows the search string as the title; otherwise the title is the starting
            // category's name.
            if (goodsMode.Searched)
            {
                title.text = goodsMode.SearchStr;
            }
            else
            {
                title.text = X_SqlMgr.RectStringCET(startTypeId);
            }
        }
        //获取goods 三级分类 树状菜单
        List<int> cats = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategorysByParentId(startTypeId);

        // Falls back in steps: the start category's children, then its siblings through parentid,
        // then the whole shop category list. For example, a leaf category shows its parent's
        // children.
        if (cats.Count == 0)
        {
            // An unknown id gives null, and the sibling lookup is skipped.
            model_category tc = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryById_S(startTypeId);
            if (tc != null)
            {
                cats = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategorysByParentId(tc.parentid);
            }
        }

        if (cats.Count == 0)
        {
            cats = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsCategoryType("goodsJJCategoryShop");//all category
        }
        yield return new WaitForSeconds(0.07f);
        uI_GoodsThirdTypeScroll.Init(cats);

        yield return new WaitForSeconds(0.06f);
        // cuid is set after loading, so a later OnThridTo for the same starting id returns early.
        OnOverrideGoods();//加载当前类型的scroll
        cuid = startTypeId;
        StopCoroutine(StartLoadIE());


    }
    System.Collections.IEnumerator AddDropIE(bool isStyle)
    {
        yield return new WaitForSeconds(0.1f);
        // Option 0 of each dropdown is a heading label, so id lists are indexed by the option
        // minus one.
        string typeName = "风格";
        if (isStyle)
        {
            // Opened by style, this dropdown lists shop goods types under the 空间 heading.
            styleTs = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsCategoryType("goodsJJCategoryShop");
            typeName = "空间";
        }
        else
        {
            styleTs = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(1);//1 is style
        }
        yield return null;
        List<string> ddlls = new List<string>() { typeName };
        for (int i = 0; i < styleTs.Count; i++)
        {
            var strs = X_SqlMgr.RectStringCET(styleTs[i]);
            ddlls.Add(strs);
        }

        styleTDropdown.options.Clear();
        styleTDropdown.AddOptions(ddlls);
        styleTDropdown.RefreshShownValue();

        yield return null;
        mats = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(5);//mat
        // As above, the material heading takes option 0.
        List<string> matStrs = new List<string>() { "材质" };
        for (int i = 0; i < mats.Count; i++)
        {

            var strs = X_SqlMgr.RectStringCET(mats[i]);
            matStrs.Add(strs);
        }
        yield return null;
        matDropdown.options.Clear();
        matDropdown.AddOptions(matStrs);
        matDropdown.RefreshShownValue();

        yield return null;
        StopCoroutine(AddDropIE(isStyle));
    }
    void OnTypeChange(int value, FurnitureMode.GoodsType goodsType)
    {
        // Option 0, the heading, maps to index 0 but adds no id, which leaves that filter empty.
        // Option k adds the single id at k-1; for example, matDropdown option 3 filters by
        // mats[2].
        int index = 0;
        if (value > 0)
        {
            index = value - 1;
        }

        if (modelType.ContainsKey(goodsType))
        {
            modelType[goodsType] = index;

        }
        else
        {
            modelType.Add(goodsType, index);
        }

        //add goodsMode
        if (goodsMode.goodsMode.ContainsKey(goodsType))
        {
            // A fresh list replaces the old one, which the snapshot comparison relies on.
            goodsMode.goodsMode[goodsType] = new List<int>();
        }
        else
        {
            goodsMode.goodsMode.Add(goodsType, new List<int>());
        }

        if (value - 1 >= 0)
        {
            switch (goodsType)
            {
                // Brand and unknown types end with an empty list.
                case FurnitureMode.GoodsType.Brand:
                    break;
                case FurnitureMode.GoodsType.Style:
                case FurnitureMode.GoodsType.GoodsType:
                    // Style and goods-type picks both read styleTs, because that dropdown holds
                    // whichever list AddDropIE loaded.
                    goodsMode.goodsMode[goodsType].Add(styleTs[index]);
                    break;
                case FurnitureMode.GoodsType.Mat:
                    goodsMode.goodsMode[goodsType].Add(mats[index]);
                    break;
                default:
                    break;
            }
        }

        OnOverrideGoods();
    }
    List<bool> sort = new List<bool>();

    /// <summary>
    /// Shows goodsList in the chosen order; option 0 goes back to the goods_order order.
    /// </summary>
    void OnSort(int n)
    {
        // The flag is flipped before it is read, so the first pick of price or time sorts
        // descending. For example, the first pick of option 1 gives highest price first, and the
        // next pick gives lowest first.
        sort[n] = !sort[n];
        List<model_goods> goodsModels = new List<model_goods>();
        switch (n)
        {
            case 0:
                // Option 0 ignores its flag.
                goodsModels = goodsList.OrderBy(a => a.goods_order).ToList();
                break;
            case 1:
                if (sort[n])
                {
                    goodsModels = goodsList.OrderBy(a => a.sell_price).ToList();
                }
                else
                {
                    goodsModels = goodsList.OrderByDescending(a => a.sell_price).ToList();
                }
                break;
            case 2:
                if (sort[n])
                {
                    goodsModels = goodsList.OrderBy(a => a.addtime).ToList();
                }
                else
                {
                    goodsModels = goodsList.OrderByDescending(a => a.addtime).ToList();
                }
                break;

            // Any other option yields an empty list.
            default:
                break;
        }

        goodsList = goodsModels;
        osaScrlol.Init(goodsList, 2);
    }

    GoodsMode _goodsMode;
    /// <summary>
    /// islist false reloads from the database only when the filter differs from the snapshot in
    /// _goodsMode; a filter change puts a new list in goodsMode, so it never matches the snapshot's.
    /// </summary>
    public void OnOverrideGoods(bool islist = false)
    {
        // With islist true the query is skipped, and the existing goodsList is only re-sorted and
        // redrawn.
        if (!islist)
        {
            if (goodsMode.EqualX(_goodsMode))
            {
                return;
            }
            else
            {
                // The snapshot is taken before the query, so a repeat call with an unchanged
                // filter stops at EqualX.
                _goodsMode = new GoodsMode(goodsMode);
            }

            goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsListByType(goodsMode);
        }

        // Orders by goods_order, ascending, before display.
        goodsList.Sort((a, b) => (a.goods_order < b.goods_order ? -1 : 1));

        osaScrlol.Init(goodsList, 2);
    }

    public void OnClickGoods(model_goods model_Goods, bool _bool = false)
    {
        // When _bool is true the click does nothing.
        if (_bool)
        {
            return;
        }
        // Goods without a valid source URL show a message box and open nothing.
        if (!X_SqlMgr.GetSourceUrl(model_Goods).IsValid())
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有找到资源!"));
            return;
        }

        curr_model_Goods = model_Goods;
        // PT_GoodsCase.Init reads this message body as a model_goods.
        new X_UIDo().Message(PT_GoodsCase.UIName, curr_model_Goods).
            UISet(false, false, true, false, false).
            UISetOCmoveTime(0.21f, 0.17f).
            UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Right).
            UIEnter(true).Del();

        // Ambient lighting switches to the skybox while the detail screen is open.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;

    }
    model_goods curr_model_Goods;

    int cuid = -1;
    /// <summary>
    /// 点击某个3级目录
    /// </summary>
    /// <param name="cat"></param>
    public void OnThridTo(model_category cat)
    {
        // A null category falls back to the starting category.
        int id = startTypeId;
        if (cat != null)
        {
            id = cat.category_id;
        }

        // A repeat click on the current id is ignored, with no reload.
        if (id == cuid)
        {
            return;
        }
        cuid = id;

        // A positive id replaces the currGoodsType filter with that one id. Zero or below, such as
        // a starting id of -1, removes the key, so that filter no longer applies.
        if (cuid > 0)
        {
            if (goodsMode.goodsMode.ContainsKey(currGoodsType))
            {
                goodsMode.goodsMode[currGoodsType] = new List<int>() { id };
            }
            else
            {
                goodsMode.goodsMode.Add(currGoodsType, new List<int>() { id });
            }
        }
        else
        {
            if (goodsMode.goodsMode.ContainsKey(currGoodsType))
            {
                goodsMode.goodsMode.Remove(currGoodsType);
            }
        }

        OnOverrideGoods();

    }
}
