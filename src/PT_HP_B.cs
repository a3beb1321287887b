/*
 * A home-page goods filter whose toggles under typesP select either all goods, with the first
 * toggle, or one of four fixed parent categories. A parent category's subcategories are spawned as
 * chips under mesP. Choosing a parent or a chip writes that single id into the GoodsType entry of
 * a GoodsMode and passes it to the enclosing PT_HomePage. The all-goods toggle passes the full
 * goods list instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PT_HP_B : MonoBehaviour
{
    public Button moreB;
    public Transform typesP;
    public GameObject mesObj;
    public RectTransform mesP;

    private GoodsMode goodsMode;

    private List<int> typeIds = new List<int> { 194, 196, 195, 198 };

    private void Start()
    {
    }

    private void OnEnable()
    {
        moreB.onClick.AddListener(OnmoreB);

        for (int i = 0; i < typesP.childCount; i++)
        {
            // Copies i so each closure keeps its own index rather than the shared loop variable.
            int index = i;
            typesP.GetChild(i).GetComponent<Toggle>().onValueChanged.AddListener((b) =>
            {
                OnTypeChanged(index, b);
            });
        }
    }

    private void OnDisable()
    {
        moreB.onClick.RemoveListener(OnmoreB);

        for (int i = 0; i < typesP.childCount; i++)
        {
            // RemoveAllListeners also drops any other listeners placed on these toggles.
            typesP.GetChild(i).GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
        }
    }

    public void OnmoreB()
    {
        if (GetComponentInParent<PT_HomePage>())
        {
            GetComponentInParent<PT_HomePage>().OnmoreB();
        }
    }

    private void OnType(int id)
    {
        if (goodsMode == null)
        {
            goodsMode = new GoodsMode();
        }
        // The entry always ends up holding a one-element list, so each choice replaces the filter
        // rather than adding to it.
        if (!goodsMode.goodsMode.ContainsKey(FurnitureMode.GoodsType.GoodsType))
        {
            goodsMode.goodsMode.Add(FurnitureMode.GoodsType.GoodsType, new List<int>() { id });
        }
        else
        {
            goodsMode.goodsMode[FurnitureMode.GoodsType.GoodsType] = new List<int> { id };
        }
        OnOverrideGoods();
    }

    private void OnTypeChanged(int n, bool b)
    {
        // A toggle turning off is ignored.
        if (!b) return;

        // Old chips are destroyed first, including when the all-goods toggle is picked.
        GameObjectEx.DestroyChildren(mesP);
        // Toggle n maps to typeIds[n - 1], e.g. n = 2 picks 196, and n = 0 means all goods, so
        // typesP must hold at most five toggles.
        if (n - 1 < 0)
        {
            List<model_goods> goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsList();
            OnOverrideGoods(goodsList);
            return;
        }
        OnType(typeIds[n - 1]);
        List<model_category> ctyList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryByParentId_C(typeIds[n - 1]);
        for (int i = 0; i < ctyList.Count; i++)
        {
            GameObject gg = GameObject.Instantiate(mesObj, mesP);
            gg.GetComponent<TextLength>().Init(ctyList[i].category_name);
            // Each clone is activated explicitly, so the template can stay hidden.
            gg.SetActive(true);
            // Copied per iteration so each chip's action selects its own category.
            int typeid = ctyList[i].category_id;
            gg.GetComponent<ToggleXX>().AddAction((b1) =>
            {
                if (b1)
                {
                    // Narrows the filter to the subcategory, replacing the parent category's id.
                    OnType(typeid);
                }
            });
        }
    }

    private void OnOverrideGoods(List<model_goods> _goodsList)
    {
        if (GetComponentInParent<PT_HomePage>())
        {
            GetComponentInParent<PT_HomePage>().OnOverrideGoods(_goodsList);
        }
    }

    private void OnOverrideGoods()
    {
        if (GetComponentInParent<PT_HomePage>())
        {
            GetComponentInParent<PT_HomePage>().OnOverrideGoods(goodsMode);
        }
    }
}
