/*
 * Drives the home page's goods list. Start's coroutine waits for the SQL manager's full update,
 * then loads every goods record, sorts it by goods_order, hands it to the scroll view and closes
 * the loading screen. Callers can replace the list directly or request a GoodsMode filter, which
 * is queried only when it differs from the last filter applied. The button handlers open other
 * pages through X_UIDo chains or forward to the root bottom bar.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine; using UnityEngine.UI;
using System.Collections;

public class PT_HomePage : X_UIBase
{
    public new const string UIName = "pt_homepage";
    public Button searchB;
    public Button saomiaoB;
    public Transform center;

    public OSA_Scroll_Simple osa;
    /// <summary>
    /// Lets the first OnEnable skip the root-menu and camera calls, which every later enable makes.
    /// </summary>
    bool isFirst = true;
    List<model_goods> goodsList;

    /// <summary>
    /// Holds the most recently requested filter; _goodsMode holds a GoodsMode built from the last
    /// filter actually queried.
    /// </summary>
    GoodsMode goodsMode;
    GoodsMode _goodsMode;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(LoadIE());
    }

    protected override void OnEnable()
    {
        if (!isFirst)
        {
            X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetRootMenu(FunctionType.Home);
            X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);
        }
        else isFirst = false;
        // The listener is added here and removed in OnDisable, so enabling the page again does not
        // stack handlers.
        searchB.onClick.AddListener(OnSearchBtn);
    }
    protected override void OnDisable()
    {
        searchB.onClick.RemoveListener(OnSearchBtn);
    }

    public override void Init()
    {
        base.Init();
    }
    IEnumerator LoadIE()
    {
        yield return 0;
        // Checks once per frame and reads the goods only after the SQL manager finishes updating.
        while (X_SingletonMonoBehaviour<X_SqlMgr>.Instance.isUptatingAll)
        {
            yield return 0;
        }
        LoadData();
        yield return 0;
        X_SingletonMonoBehaviour<X_Loading>.Instance.LoadingPre();
        yield return 0;
        X_SingletonMonoBehaviour<LoadingUpdateCicle>.Instance.OC(false);
    }
    void LoadData()
    {
        goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsList();
        OnOverrideGoods(true);
    }
    void OnSearchBtn()
    {
        new X_UIDo().Message("pt_search").UISet(false, true).UIInit(X_UIAnchorType.stretchAll)
        .UIEnter(true).Del();
    }
    public void OnarB()
    {
        var ui = X_Singleton<X_UIManager>.Instance.GetUI("ui_rootbottom") as UI_RootBottom;
        if (ui != null)
        {
            ui.ToAR(true);
        }
    }
    public void OndiyB()
    {
        var ui = X_Singleton<X_UIManager>.Instance.GetUI("ui_rootbottom") as UI_RootBottom;
        if (ui != null)
        {
            ui.ToDiy();
        }
    }
    public void OnsampleB()
    {
        new X_UIDo().Message("pt_sample").UISet(false, true).UIInit(X_UIAnchorType.stretchAll)
        .UIEnter(true).Del();
    }
    public void OnmoreB()
    {
        new X_UIDo().Message("pt_goodstype").UISet(true, true).UIInit(X_UIAnchorType.stretchAll)
        .UIEnter(true).Del();
    }
    public void OnOverrideGoods(List<model_goods> _goodsList)
    {
        goodsList = _goodsList;
        // Forgets the last applied filter, since the shown list no longer comes from it.
        _goodsMode = null;
        OnOverrideGoods(true);
    }
    public void OnOverrideGoods(GoodsMode m_goodsMode)
    {
        goodsMode = m_goodsMode;
        OnOverrideGoods(false);
    }
    public void OnOverrideGoods(bool islist = false)
    {
        // When islist is false, a request whose filter matches the last one queried is dropped.
        // When it is true, the current goodsList is re-sorted and shown without a query.
        if (!islist)
        {
            if (goodsMode.EqualX(_goodsMode))
            {
                return;
            }
        }
        if (!islist)
        {

            _goodsMode = new GoodsMode(goodsMode);
            goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsListByType(goodsMode);
        }
        // Sorts ascending by goods_order; for example, orders 3, 1, 2 are shown as 1, 2, 3.
        goodsList.Sort((a, b) =>
        {
            return a.goods_order < b.goods_order ? -1 : 1;
        });
        osa.Init(goodsList, 2);
    }
    public void ToTuiJian(string url)
    {
    }
    public void OnClickGoods(model_goods model_Goods, bool _bool = false)
    {
        // A true flag ignores the click entirely.
        if (_bool)
            return;
        if (!X_SqlMgr.GetSourceUrl(model_Goods).IsValid())
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有找到资源!"));
            return;
        }
        new X_UIDo().
            Message("pt_goodscase", model_Goods).
            UISet(false, false, true).UISetOCmoveTime(0.21f,0.17f).
            UIInit(X_UIAnchorType.stretchAll).UIEnter(true).Del();
        // Switches scene ambient lighting to the skybox once the goods case page has been
        // requested.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
    }
}
