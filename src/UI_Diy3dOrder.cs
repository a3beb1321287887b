/*
 * Builds an order list from the goods placed in the 3D scene, with one row per goods id and how
 * many times it is placed, and shows it in a scroll view filtered by a category dropdown. OnEnable
 * registers the listeners and calls Load, which counts the placements and asks X_SqlMgr for the
 * goods; RectOrder then turns these into rows. OnType narrows the rows to the goods whose
 * goods_type appears in the chosen category's path. Each row's select callback writes back into
 * orderList through SetSelect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using System;

public class UI_Diy3dOrder : MonoBehaviour
{
    public Dropdown type;
    public Button exit;
    public Toggle allselect;
    public OSA_Scroll_Simple osa;

    List<model_goods> goodsList;
    List<Item_H_Diy3dOrder.Diy3dOrder> orderList;
    List<Item_H_Diy3dOrder.Diy3dOrder> currOrderList;
    List<int> lt;
    List<string> lts;
    /// <summary>
    /// Last dropdown index handled; OnType returns early when the same index comes again, and 0
    /// means all rows are already shown.
    /// </summary>
    int currn = 0;

    Dictionary<int, model_goods> goodsIdDic;
    bool first = true;
    private async void Start()
    {
        // OnEnable runs before Start, so the rows load before the dropdown is filled here; OnType
        // needs lts for any index above 0.
        await new WaitForSeconds(0.6f);

        lt = new List<int>();
        lt.Add(193);
        lt.Add(199);
        lt.Add(204);
        lt.Add(205);
        lt.Add(189);
        lt.Add(183);
        lt.Add(190);
        lt.Add(203);

        List<model_category> currCateList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetCategoryByIds(lt);

        // Entry 0 is the "全部" option, so dropdown index n matches lts[n - 1].
        List<string> ins = new List<string> { "全部" };
        lts = new List<string>();
        for (int i = 0; i < currCateList.Count; i++)
        {
            ins.Add(currCateList[i].category_name);
            lts.Add(currCateList[i].category_path);
        }

        type.ClearOptions();
        type.AddOptions(ins);

    }

    private void OnEnable()
    {
        X_SingletonMonoBehaviour<MouseScrollWheel>.Instance.canMoveRotate = false;
        // Listeners are added on each enable and all removed in OnDisable, so they do not pile up
        // across toggles.
        exit.onClick.AddListener(() => { gameObject.SetActive(false); });
        allselect.onValueChanged.AddListener(OnAllSelect);
        type.onValueChanged.AddListener(OnType);
        Load();
    }

    void OnDisable()
    {
        X_SingletonMonoBehaviour<MouseScrollWheel>.Instance.canMoveRotate = true;
        exit.onClick.RemoveAllListeners();
        allselect.onValueChanged.RemoveAllListeners();
        type.onValueChanged.RemoveAllListeners();
    }

    void OnType(int n)
    {
        if (currn == n)
        {
            return;
        }
        currn = n;
        if (n <= 0)
        {
            currOrderList = orderList;
        }
        else
        {
            currOrderList = new List<Item_H_Diy3dOrder.Diy3dOrder>();

            // Splits the category path on '/' and drops empty pieces, e.g. "3/12/" gives the
            // pieces "3" and "12", each turned into an int by ToInt and stored once.
            string[] strs = lts[n - 1].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            List<int> strIds = new List<int>();
            for (int i = 0; i < strs.Length; i++)
            {
                int strId = strs[i].ToInt();
                if (!strIds.Contains(strId))
                {
                    strIds.Add(strId);
                }
            }

            for (int i = 0; i < orderList.Count; i++)
            {
                // Rows without goods data are left out of every filtered list.
                if (orderList[i].data != null && strIds.Contains(orderList[i].data.goods_type))
                {
                    currOrderList.Add(orderList[i]);
                }
            }
        }
        onInit();
    }

    public void onInit()
    {

        osa.Init(currOrderList, 1);
    }

    void Load()
    {

        // dicC counts placements per goods id, e.g. two placements of goods 8 give dicC[8] = 2,
        // while gids keeps one entry per placement.
        List<GoodsPlaceCfg> gpcs = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.ALLGoodsPlaceInfo();
        List<int> gids = new List<int>();
        Dictionary<int, int> dicC = new Dictionary<int, int>();

        for (int i = 0; i < gpcs.Count; i++)
        {
            int gid = gpcs[i].goodsId;
            // Goods ids of zero or below are not counted.
            if (gid > 0)
            {
                gids.Add(gid);
                if (dicC.ContainsKey(gid))
                {
                    dicC[gid] += 1;
                }
                else
                {
                    dicC.Add(gid, 1);
                }
            }
        }

        goodsList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsList(gids);

        // RectOrder must run first because it sets currOrderList, which onInit hands to the scroll
        // view.
        RectOrder(dicC);
        onInit();
    }
    void RectOrder(Dictionary<int, int> dicC)
    {

        goodsIdDic = new Dictionary<int, model_goods>();
        for (int i = 0; i < goodsList.Count; i++)
        {
            goodsIdDic.Add(goodsList[i].goods_id, goodsList[i]);
        }

        orderList = new List<Item_H_Diy3dOrder.Diy3dOrder>();
        foreach (var item in dicC)
        {
            // The row's index is its id and is captured per iteration, so each callback's
            // SetSelect targets its own row; the third distinct goods id gets id 2.
            int id = orderList.Count;
            orderList.Add(new Item_H_Diy3dOrder.Diy3dOrder(id, goodsIdDic[item.Key], item.Value, (bool b) => { SetSelect(id, b); }));
        }

        // After a reload all rows are shown.
        currOrderList = orderList;
    }

    //全选
    void OnAllSelect(bool b)
    {
        AssignSys.Invoke("Diy3dOrderAllSelect", b, AssignSys.ACDT.Default, 3f);
    }

    public void SetSelect(int id, bool b)
    {
        // Out-of-range ids are ignored, and the flag is written only when it changes.
        if (orderList.Count > id && orderList[id].select != b)
        {
            orderList[id].select = b;
        }
    }
}
