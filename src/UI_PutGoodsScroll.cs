/*
 * Shows goods in a scroll grid and handles clicks on them. The first click on an item only records
 * its goods id. A second click on the same item opens the detail case panel. Clicking a different
 * item while the panel is open resets the panel to that goods. id holds the last clicked goods id;
 * -1 means none, and Init resets it and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_PutGoodsScroll : MonoBehaviour {

	List<model_goods> goodsList = new List<model_goods>();
	public int id = -1;
    public Item_PutGoodsCase goodsCase;
    public OSA_Scroll_Simple osa;

    public void Init(List<model_goods> _goodsList, int countPerRow = 2) {
		
		CloseGoodsCase ();
		goodsList = _goodsList;
		id = -1;
        osa.Init(goodsList, countPerRow);
    }
    public void OnSelectObj(model_goods model_Goods)
    {
        int _id = model_Goods.goods_id;
        // Only the active children are checked: the one whose _id matches goes to OnSelectAgain or
        // OnSelectOther, and every other child gets SetNotDisable.
        Item_PutGoods_H[] items = GetComponentsInChildren<Item_PutGoods_H>();
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].gameObject.activeInHierarchy)
            {
                if (items[i]._id == _id)
                {
                    if (id == _id)
                    {
                        OnSelectAgain(model_Goods);
                    }
                    else
                    {
                        OnSelectOther(model_Goods);
                    }
                }
                else
                {
                    items[i].SetNotDisable();
                }
            }
        }

        // id is updated only after the scan, so the comparison above uses the previous click.
        id = _id;
    }

    void OnSelectOther(model_goods model_Goods)
    {
        if (goodsCase.gameObject.activeInHierarchy)
        {
            goodsCase.Reset(model_Goods);
        }
    }

	void OnSelectAgain(model_goods model_Goods){
        goodsCase.Init (model_Goods);
		goodsCase.gameObject.SetActive (true);
        // When a UI_DIY_Furniture parent exists, opening the panel also calls its SetOnBGShow(0).
        if (GetComponentInParent<UI_DIY_Furniture>())
        {
            GetComponentInParent<UI_DIY_Furniture>().SetOnBGShow(0);
        }
    }

	public void CloseGoodsCase(){
		if (!goodsCase.gameObject.activeInHierarchy) {
			return;
		}
		goodsCase.Close ();
	}
}
