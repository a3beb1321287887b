/*
 * Drives a goods picker for furniture or building items. Init chooses a category set from the
 * PutGoods value, destroys the old category toggles, builds new ones and fills the style and brand
 * dropdowns, with a short awaited delay before each step. Each filter path writes into the shared
 * goodsMode dictionary or into goodsList, then calls OnOverrideGoods. The filter paths are a
 * category toggle, a dropdown, the search text and the -2 "other" bucket. OnOverrideGoods
 * re-queries X_SqlMgr when given a mode, sorts by goods_order and passes the list to
 * uI_PutGoodsScroll. Clicking a goods opens UI_GoodsDetails and deactivates this panel.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;

public class UI_DIY_Furniture : X_UIBase
{
    public const string UIName = "ui_diy_furniture";

    public Button back;//退出 
    public GameObject typeTogObj;//下方类型
    public Dropdown goodsStyleDropdown, goodsBrandDropdown;//商品上方风格、品牌
    public InputField searchInput;//搜索框
    /// <summary>
    /// Slide duration in seconds; Start uses 60% of it (0.12 s at the default) for the first move
    /// and the full value for the second.
    /// </summary>
    public float time = 0.2f;
    public GameObject panel;
    public UI_PutGoodsScroll uI_PutGoodsScroll;
    /// <summary>
    /// Start tweens the panel to startPos and then to endPos; the back button tweens it back to
    /// startPos before closing.
    /// </summary>
    public float startPos;
    public float endPos;

    public Transform OnBG;

    private int styleId;//风格ID
    private int brandId;//品牌ID
    private List<int> goodsType = new List<int>();
    private List<int> goodsStyle = new List<int>();
    private List<int> goodsBrand = new List<int>();
    /// <summary>
    /// Converted to typeStr by Init; typeStr is passed to GetGoodsListByTypePath so goods under
    /// that path can be removed from the "other" and callback lists.
    /// </summary>
    private int furnitureType = 35;
    private int buildingType = 34;

    private GoodsMode goodsMode;

    /// <summary>
    /// Starts at -1, the same value OnGoodsType uses for the collection entry, so a first call with
    /// -1 stops at its guard.
    /// </summary>
    private int typeId = -1;//当前类型id
    private model_goods curr_model_Goods;
    List<model_goods> goodsList;
    public List<model_goods> colletionGoodsList;
    /// <summary>
    /// Together with putGoodsMode, decides whether Init may skip rebuilding; Init returns early
    /// only when first is false and the mode is unchanged.
    /// </summary>
    private bool first = true;
    private string typeStr = "34";
    private PutGoods putGoodsMode;
    protected override void Awake()
    {
        base.Awake();
        goodsMode = new GoodsMode();
        curr_model_Goods = new model_goods();
        goodsList = new List<model_goods>();
        colletionGoodsList = new List<model_goods>();
        goodsType = new List<int>();
        goodsStyle = new List<int>();
        goodsBrand = new List<int>();
    }

    protected override void Start()
    {
        base.Start();
        first = true;
        panel.GetComponent<RectTransform>().DOAnchorPosX(startPos, time * 0.6f).OnComplete(() =>
        {
            panel.GetComponent<RectTransform>().DOAnchorPosX(endPos, time);
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Closing waits for the slide-out tween to finish, then sends "QuitDiyGoodsSelectTog" and
        // closes this UI.
        back.onClick.AddListener(() =>
        {
            panel.GetComponent<RectTransform>().DOAnchorPosX(startPos, time).OnComplete(() =>
            {
                AssignSys.Invoke("QuitDiyGoodsSelectTog", AssignSys.ACDT.Default, 3f);
                onCloseUI();
            });
        });
        goodsStyleDropdown.onValueChanged.AddListener((int a) => { OnTypeChange(a, FurnitureMode.GoodsType.Style); });
        goodsBrandDropdown.onValueChanged.AddListener((int a) => { OnTypeChange(a, FurnitureMode.GoodsType.Brand); });
        searchInput.onValueChanged.AddListener((string a) => { OnSearchGoods(a); });

        for (int i = 0; i < OnBG.childCount; i++)
        {
            // Copies the loop index so each button's closure keeps its own child index instead of
            // the final value of i.
            int n = i;
            OnBG.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { SelectOnBG(n); });
        }

        // Lets other code close this UI through the "QuitDiyGoods" message; OnDisable removes the
        // same delegate, so repeated enables do not stack handlers.
        AssignSys.AddAss("QuitDiyGoods", Quilt);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        back.onClick.RemoveAllListeners();
        goodsStyleDropdown.onValueChanged.RemoveAllListeners();
        goodsBrandDropdown.onValueChanged.RemoveAllListeners();
        searchInput.onValueChanged.RemoveAllListeners();
        for (int i = 0; i < OnBG.childCount; i++)
        {
            OnBG.GetChild(i).GetComponent<Button>().onClick.RemoveAllListeners();
        }


        AssignSys.RemoveAt("QuitDiyGoods", Quilt);
    }

    void Quilt()
    {
        onCloseUI();
    }

    /// <summary>
    /// Awaits short delays between steps. Destroy only takes effect at the end of the frame, so the
    /// wait after ClearType lets the old toggles leave the hierarchy before SetType instantiates
    /// new ones.
    /// </summary>
    public async void Init(PutGoods putGoods)
    {
        if (!first && putGoodsMode == putGoods)
        {
            return;
        }
        putGoodsMode = putGoods;
        // Any PutGoods value other than building or furniture leaves typeStr at its previous
        // value.
        if (putGoods == PutGoods.building)
        {
            typeStr = buildingType.ToString();
        }
        else if (putGoods == PutGoods.furniture)
        {
            typeStr = furnitureType.ToString();
        }

        await new WaitForSeconds(0.05f);

        ClearType();

        await new WaitForSeconds(0.25f);
        SetType();

        await new WaitForSeconds(0.01f);
        AddDrop();
        // Reset after AddDrop has rebuilt the options, so index 0 is the "风格"/"品牌" placeholder
        // meaning no filter.
        goodsStyleDropdown.value = 0;
        goodsBrandDropdown.value = 0;
        searchInput.text = "";


    }

    /// <summary>
    /// 设置固定类型：收藏、家具、建筑、区域等
    /// </summary>
    void SetType()
    {
        List<int> categoryIdList = new List<int>();
        // Any other mode leaves the list empty.
        switch (putGoodsMode)
        {
            case PutGoods.furniture:
                categoryIdList = X_SqlMgr.Instance.GetGoodsCategoryFurnitrueType();
                break;
            case PutGoods.building:
                categoryIdList = X_SqlMgr.Instance.GetGoodsCategoryBuildingType();
                break;
        }
        List<model_category> modeCategorieList = new List<model_category>();
        // Ids with no category row are skipped, so there may be fewer toggles than ids.
        for (int i = 0; i < categoryIdList.Count; i++)
        {
            model_category model = X_SqlMgr.Instance.GetCategoryById_S(categoryIdList[i]);
            if (model != null)
            {
                modeCategorieList.Add(model);
            }
        }
        // The goodsType list is refilled in place because GetOtherGoods shares this instance
        // through the dictionary.
        goodsType.Clear();
        for (int i = 0; i < modeCategorieList.Count; i++)
        {
            goodsType.Add(modeCategorieList[i].category_id);

            // Each toggle is a clone of the template under the same parent; ClearType later
            // destroys the active clones.
            GameObject obj = Instantiate(typeTogObj, typeTogObj.transform.parent);
            obj.SetActive(true);
            obj.GetComponent<ToggleX>().Init(modeCategorieList[i]);
            if (i == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
            }
        }
        goodsMode = new GoodsMode();
        // The first category becomes the initial filter, which requires at least one category; a
        // fresh GoodsMode drops any style or brand filter left from before.
        goodsMode.goodsMode.Add(FurnitureMode.GoodsType.GoodsType, new List<int>() { modeCategorieList[0].category_id });
        OnOverrideGoods(goodsMode);
    }

    void AddDrop()
    {
        //获取风格列表
        goodsStyle = X_SqlMgr.Instance.GetAllCategoryToInt(1);
        List<string> styleList = new List<string>();
        // Option 0 is a placeholder, so dropdown option n corresponds to goodsStyle[n - 1].
        styleList.Add("风格");
        for (int i = 0; i < goodsStyle.Count; i++)
        {
            model_category mode = X_SqlMgr.Instance.GetCategoryById_S(goodsStyle[i]);
            string st = "";
            if (mode != null)
            {
                st = mode.category_name;
            }
            if (st.IsValid())
            {
                styleList.Add(st);
            }
            else
            {
                // Ids whose name is missing are removed from the id list so it stays aligned with
                // the options. For example, with ids [5, 7, 9] and no name for 7, the ids become
                // [5, 9], and option 2 maps to 9.
                goodsStyle.Remove(goodsStyle[i]);
                i--;
            }
        }
        goodsStyleDropdown.options.Clear();
        goodsStyleDropdown.AddOptions(styleList);
        goodsStyleDropdown.RefreshShownValue();

        goodsBrand = X_SqlMgr.Instance.GetAllCategoryToInt(3);
        List<string> brandList = new List<string>();
        brandList.Add("品牌");
        for (int i = 0; i < goodsBrand.Count; i++)
        {
            model_category mode = X_SqlMgr.Instance.GetCategoryById_S(goodsBrand[i]);
            string st = "";
            if (mode != null)
            {
                st = mode.category_name;
            }

            if (st.IsValid())
            {
                brandList.Add(st);
            }
            else
            {
                goodsBrand.Remove(goodsBrand[i]);
                i--;
            }
        }
        goodsBrandDropdown.options.Clear();
        goodsBrandDropdown.AddOptions(brandList);
        goodsBrandDropdown.RefreshShownValue();
    }

    void OnSearchGoods(string str)
    {
        // Clears the category toggles so the search runs over all categories.
        SelectedType(false);
        // Changing a dropdown value fires OnTypeChange. The dictionary is cleared right after
        // that, so no style or brand filter reaches the search.
        goodsStyleDropdown.value = 0;
        goodsBrandDropdown.value = 0;
        goodsMode.goodsMode.Clear();
        if (str.IsValid())
        {
            goodsMode.Searched = true;
            goodsMode.SearchStr = str;
            goodsList = X_SqlMgr.Instance.GetGoodsListBySearch(goodsMode);
        }
        else
        {
            goodsMode.Searched = false;
            goodsMode.SearchStr = "";
            goodsList = X_SqlMgr.Instance.GetGoodsList();
        }

        // The search text is shown as the back button's label, in the place where the current
        // category name is otherwise shown.
        back.GetComponentInChildren<Text>().text = str;
        OnOverrideGoods();
    }

    public void OnGoodsType(int id)
    {
        // Repeating the current id does nothing, so reselecting the same toggle causes no extra
        // query.
        if (typeId == id) return;//相同的类型不再展示

        typeId = id;

        // Clearing the text fires OnSearchGoods when the text was not already empty; the branch
        // below then replaces its result.
        searchInput.text = "";

        

        if (id == -1)//收藏
        {
            back.GetComponentInChildren<Text>().text = "收藏";
        }
        else if (id == -2)//其他
        {
            //散乱的其他类型
            GetOtherGoods();

            back.GetComponentInChildren<Text>().text = "其它";
        }
        else//普通分类
        {
            back.GetComponentInChildren<Text>().text = X_SqlMgr.RectStringCET(id);
            goodsMode.goodsMode.Clear();
            // A category choice replaces every filter, including any style or brand set earlier.
            goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType] = new List<int>() { id };
            OnOverrideGoods(goodsMode);
        }
    }
    /// <summary>
    /// 有条件的种类
    /// </summary>
    void OnTypeChange(int value, FurnitureMode.GoodsType goodsType)
    {
        // For the collection and "other" entries, the toggles are cleared so the dropdown filter
        // applies to all categories instead.
        if (typeId == -1 || typeId == -2)
        {
            SelectedType(false);
        }

        // Maps the option index to an id index. Option 0 (the placeholder) leaves the list for
        // this key empty, which removes that filter. Option 3 uses element 2.
        int a = 0;
        if (value > 0)
        {
            a = value - 1;
        }

        if (goodsMode.goodsMode.ContainsKey(goodsType))
        {
            goodsMode.goodsMode[goodsType].Clear();
        }
        else
        {
            goodsMode.goodsMode.Add(goodsType, new List<int>());
        }
        if (value - 1 >= 0)
        {
            if (goodsType == FurnitureMode.GoodsType.Style)
            {
                goodsMode.goodsMode[goodsType].Add(goodsStyle[a]);
            }
            else if (goodsType == FurnitureMode.GoodsType.Brand)
            {
                goodsMode.goodsMode[goodsType].Add(goodsBrand[a]);
            }
        }

        OnOverrideGoods(goodsMode);
    }

    void GetCollectionGoods()
    {
    }
    /// <summary>
    /// 获取散乱的类型
    /// </summary>
    void GetOtherGoods()
    {
        goodsMode.goodsMode.Clear();
        // The key holds the same list instance as goodsType, which SetType refills each time it
        // runs. Clearing the dictionary later does not empty goodsType.
        goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType] = goodsType;
        // Goods in any listed category are taken out of the full list, and then so are goods under
        // typeStr. What remains is everything left over.
        List<model_goods> searchList = X_SqlMgr.Instance.GetGoodsListByType(goodsMode);
        List<model_goods> offeredList = X_SqlMgr.Instance.GetGoodsList();

        List<model_goods> offeredList2 = DelGoods(offeredList, searchList);
        List<model_goods> offeredList3 = X_SqlMgr.Instance.GetGoodsListByTypePath(typeStr);//专区id版本
        goodsList = DelGoods(offeredList2, offeredList3);
        OnOverrideGoods();

    }
    void OnOverrideGoods(GoodsMode _goodsMode = null)
    {
        if (_goodsMode != null)
        {
            // The dictionary reference is shared rather than copied, so later edits to the
            // caller's dictionary also affect goodsMode.
            goodsMode.goodsMode = _goodsMode.goodsMode;
            goodsList = X_SqlMgr.Instance.GetGoodsListByType(goodsMode);
        }
        // Sorts ascending by goods_order; without an argument, it uses whatever goodsList the
        // caller has just assigned.
        goodsList.Sort((a, b) => { return a.goods_order < b.goods_order ? -1 : 1; });
        uI_PutGoodsScroll.Init(goodsList, 2);

    }
    void GetGoodsIDCallback(List<object> str)
    {
        if (str[0] == null) return;
        // The first argument is a JSON reply whose data is a goods list; only code 200 is used.
        var request = JsonConvert.DeserializeObject<HTTPPacketAck<List<model_goods>>>(str[0].ToString());

        if (request.code == 200)
        {
            //有数据
            List<model_goods> offeredList = request.data;
            List<model_goods> offeredList2 = X_SqlMgr.Instance.GetGoodsListByTypePath(typeStr);
            goodsList = DelGoods(offeredList, offeredList2);
            // The same list object is stored both as goodsList and as colletionGoodsList.
            colletionGoodsList = goodsList;
            OnOverrideGoods();
        }
    }

    void SelectOnBG(int n)
    {
        // Only the first background child has a click action, which closes the goods case in the
        // scroll.
        if (n == 0)
        {
            uI_PutGoodsScroll.CloseGoodsCase();
        }
    }


    public void SetOnBGShow(int n)
    {
        // Leaves exactly one background child active when n is within range; any other value hides
        // them all.
        for (int i = 0; i < OnBG.childCount; i++)
        {
            if (i == n)
            {
                OnBG.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                OnBG.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    public void SetOnBGHide(int n)
    {
        OnBG.GetChild(n).gameObject.SetActive(false);
    }
    public void OnClickGoods(model_goods model_Goods)
    {
        // Calls GetSourceUrl twice and rejects a null goods, an empty URL or a null URL, showing a
        // message instead.
        if (model_Goods == null || X_SqlMgr.GetSourceUrl(model_Goods) == "" || X_SqlMgr.GetSourceUrl(model_Goods) == null)
        {
            MesMgr.Instance.CreateBt(new MesSet("提示", "没有找到资源"));
            return;
        }
        curr_model_Goods = model_Goods;
        // Hides the popup, overlap and panel layers before the details panel opens on the panel
        // layer.
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.popup, false);
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.overlap, false);
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.panel, false);

        new X_UIDo()
            .Message(UI_GoodsDetails.UIName, new UI_GoodsDetails.GoodsDetailsMode(null, curr_model_Goods, () =>
            {
            })).UISet(false, false, true, false, false)
            .UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel).UIEnter(true)
            .Del();

        // Deactivation fires OnDisable, which removes every listener on this panel until it is
        // enabled again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the items of list0 whose goods_id does not appear in list1, keeping list0's order.
    /// For example, ids [1, 2, 3] minus [2] gives [1, 3]. Each item is checked against all of
    /// list1.
    /// </summary>
    List<model_goods> DelGoods(List<model_goods> list0, List<model_goods> list1)
    {
        List<model_goods> allGoodsList = new List<model_goods>();
        for (int i = 0; i < list0.Count; i++)
        {
            bool isCunZai = false;
            for (int j = 0; j < list1.Count; j++)
            {
                if (list1[j].goods_id == list0[i].goods_id)
                {
                    isCunZai = true;
                    break;
                }
            }
            if (!isCunZai)
            {
                allGoodsList.Add(list0[i]);
            }
        }
        return allGoodsList;
    }

    public void SelectedType(bool b)
    {
        //设置固定条件的种类不可置空
        //一定要有，清空其他类型的toggle选择
        typeTogObj.GetComponentInParent<ToggleGroup>().allowSwitchOff = !b;
        if (!b)
        {
            for (int i = 0; i < typeTogObj.transform.parent.childCount; i++)
            {
                if (typeTogObj.transform.parent.GetChild(i).gameObject.activeInHierarchy)
                {
                    typeTogObj.transform.parent.GetChild(i).GetComponent<ToggleX>().SetOn(false);
                }
            }
        }
    }
    /// <summary>
    /// 注销固定类型种类
    /// </summary>
    void ClearType()
    {
        for (int i = 0; i < typeTogObj.transform.parent.childCount; i++)
        {
            // Only active children are destroyed, so the inactive template that SetType clones
            // from survives.
            if (typeTogObj.transform.parent.GetChild(i).gameObject.activeInHierarchy)
            {
                Destroy(typeTogObj.transform.parent.GetChild(i).gameObject);
            }
        }
    }
}
/// <summary>
/// Holds a PutGoods value, with furniture as the default.
/// </summary>
public class PutGoodsMode{
    public PutGoods putGoods;
    
    public PutGoodsMode(PutGoods putGoods = PutGoods.furniture)
    {
        this.putGoods = putGoods;
    }
}
