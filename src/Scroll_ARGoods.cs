/*
 * Drives a slide-up goods panel in the AR view, where category buttons filter a goods list shown
 * in a scroll view. Two category id sets are read from the database after short startup delays.
 * The active toggle picks which set fills the buttons and which filter key later selections are
 * stored under. Each selection edits one shared filter map, and the goods query reruns only when
 * that map differs from the copy kept for the last query. Showing and hiding tween the panel's
 * alpha and its parent's vertical position, and the shown state is committed only when the slide
 * finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Scroll_ARGoods : MonoBehaviour
{
    public Transform panel;

    public OSA_Scroll_Simple osa;

    public Toggle plT;

    public Toggle fgT;

    public GameObject prefab;

    public Transform cont;

    public Button downB;

    private List<model_goods> goodsList = new List<model_goods>();

    /// <summary>
    /// Filter key that SelectType writes under; it follows whichever toggle was last switched on.
    /// </summary>
    private FurnitureMode.GoodsType gt = FurnitureMode.GoodsType.GoodsType;

    public float scrollStartPosY = -620f;

    private int count;

    private GoodsMode goodsMode = new GoodsMode();

    private bool isListShowed;

    private bool isLoaded;

    /// <summary>
    /// Filter copy from the last query; OnOverrideGoods compares against it to skip repeated
    /// lookups.
    /// </summary>
    private GoodsMode goodsMode_c;

    private List<int> pl = new List<int>();

    private List<int> fg = new List<int>();

    private Tweener listPanelTW;

    private int currSelectType;

    private void Start()
    {
        StartLoadAsync();
    }

    private void OnEnable()
    {
        // Handlers are added here and removed in OnDisable, so each enable cycle registers them
        // once instead of stacking duplicates.
        downB.onClick.AddListener(delegate
        {
            Display(false);
        });
        plT.onValueChanged.AddListener(delegate (bool b)
        {
            if (b)
            {
                gt = FurnitureMode.GoodsType.GoodsType;
                SetType(pl);
            }
        });
        fgT.onValueChanged.AddListener(delegate (bool b)
        {
            if (b)
            {
                gt = FurnitureMode.GoodsType.Style;
                SetType(fg);
            }
        });
    }

    private void OnDisable()
    {
        downB.onClick.RemoveAllListeners();
        plT.onValueChanged.RemoveAllListeners();
        fgT.onValueChanged.RemoveAllListeners();
    }

    /// <summary>
    /// Keeps at most one id per type: a positive id replaces any earlier list under that key, while
    /// zero or a negative id drops the key so that type stops filtering. The goods query then
    /// reruns.
    /// </summary>
    private void Selectid(FurnitureMode.GoodsType type, int id)
    {
        if (id <= 0)
        {
            goodsMode.goodsMode.Remove(type);
        }
        else if (goodsMode.goodsMode.ContainsKey(type))
        {
            goodsMode.goodsMode[type] = new List<int> { id };
        }
        else
        {
            goodsMode.goodsMode.Add(type, new List<int> { id });
        }

        OnOverrideGoods(goodsMode);
    }

    private void OnRemoveType(FurnitureMode.GoodsType type)
    {
        if (goodsMode.goodsMode.ContainsKey(type))
        {
            goodsMode.goodsMode.Remove(type);
        }
    }

    /// <summary>
    /// isListShowed changes only when the slide finishes, so a call made during a running slide
    /// skips the early return below and replaces the running tweens.
    /// </summary>
    public void Display(bool b)
    {
        if (b == isListShowed && (listPanelTW == null || !listPanelTW.IsActive()))
        {
            return;
        }

        if (listPanelTW != null)
        {
            listPanelTW.Kill();
        }

        // Stops a running alpha fade, since both fades are tagged with SetTarget(panel).
        DOTween.Kill(panel);

        if (b)
        {
            // The panel is activated before it fades in; when hiding, it is deactivated only in
            // the completion callback, after the slide ends.
            panel.gameObject.SetActive(b);
            DOTween.To(() => panel.GetComponent<CanvasGroup>().alpha, delegate (float x)
            {
                panel.GetComponent<CanvasGroup>().alpha = x;
            }, 1f, 0.2f).SetTarget(panel);
            listPanelTW = panel.parent.GetComponent<RectTransform>().DOAnchorPosY(0f, 0.26f).OnComplete(delegate
            {
                isListShowed = b;
                X_SingletonMonoBehaviour<ARMgr>.Instance.SetCanArea(b);
            });
            return;
        }

        DOTween.To(() => panel.GetComponent<CanvasGroup>().alpha, delegate (float x)
        {
            panel.GetComponent<CanvasGroup>().alpha = x;
        }, 0f, 0.26f).SetTarget(panel);
        // scrollStartPosY (default -620) is the hidden anchored Y position; 0 is the fully shown
        // position.
        listPanelTW = panel.parent.GetComponent<RectTransform>().DOAnchorPosY(scrollStartPosY, 0.3f).OnComplete(delegate
        {
            isListShowed = b;
            X_SingletonMonoBehaviour<ARMgr>.Instance.SetCanArea(b);
            panel.gameObject.SetActive(b);
        });
    }

    private async void StartLoadAsync()
    {
        await new WaitForSeconds(0.32f);
        // fg and pl stay empty until these assignments, so a toggle switched on earlier passes an
        // empty list to SetType.
        fg = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(1);
        pl = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsCategoryType("goodsJJCategory");

        await new WaitForSeconds(0.1f);
        
        gt = FurnitureMode.GoodsType.GoodsType;
        SetType(pl);
        await new WaitForSeconds(0.1f);
        // First goods query; on a fresh start the filter map is still empty.
        OnOverrideGoods(goodsMode);
        await new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Rebuilds the category buttons for the given ids. Selections under both filter keys are
    /// gathered, so a button is switched on if its id was chosen under either key.
    /// </summary>
    private void SetType(List<int> list)
    {
        List<model_category> categoryByIds = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryByIds(list);
        cont.DestroyChildren();
        List<int> list2 = new List<int>();
        if (goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.GoodsType))
        {
            list2.AddRange(goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType]);
        }

        if (goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.Style))
        {
            list2.AddRange(goodsMode.goodsMode[FurnitureMode.GoodsType.Style]);
        }

        // flag records whether any listed category matched a stored selection. For example, with
        // filter {GoodsType: [5]} and a list that lacks id 5, no button matches and the leading
        // "all" button is switched on instead.
        bool flag = false;
        GameObject gameObject = Object.Instantiate(prefab, cont);
        gameObject.SetActive(value: true);
        gameObject.GetComponent<TextLength>().Init("所有");
        gameObject.GetComponent<Item_ARType>().Init(-1, "");
        for (int num = 0; num < categoryByIds.Count; num++)
        {
            GameObject gameObject2 = Object.Instantiate(prefab, cont);
            gameObject2.SetActive(value: true);
            gameObject2.GetComponent<TextLength>().Init(categoryByIds[num].category_name);
            gameObject2.GetComponent<Item_ARType>().Init(categoryByIds[num].category_id, "");
            if (list2.Contains(categoryByIds[num].category_id))
            {
                gameObject2.GetComponent<Item_ARType>().GetComponent<Toggle>().isOn = true;
                flag = true;
            }
        }

        if (list2.Count == 0 || !flag)
        {
            gameObject.GetComponent<Item_ARType>().GetComponent<Toggle>().isOn = true;
        }
    }

    public void SelectType(int id)
    {
        Selectid(gt, id);
    }

    private void OnOverrideGoods(GoodsMode _goodsMode)
    {
        // The comparison runs in both directions, so the query is skipped only when each EqualX
        // call reports a match.
        if (goodsMode_c != null && goodsMode_c.EqualX(_goodsMode) && _goodsMode.EqualX(goodsMode_c))
        {
            return;
        }

        // goodsMode is edited in place by Selectid, so the snapshot is built through GoodsMode's
        // constructor rather than kept as a reference to that same object.
        goodsMode_c = new GoodsMode(_goodsMode);
        goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsListByType(_goodsMode);
        // Orders goods by ascending goods_order before handing them to the scroll view.
        goodsList.Sort((model_goods a, model_goods b) => (a.goods_order < b.goods_order) ? (-1) : 1);
        osa.Init(goodsList, 2);
    }
}
