/*
 * Fills a fixed row of horizontal child items from a data list and hides the slots that the list
 * does not reach.
 */
using System.Collections.Generic;
using UnityEngine;


public class Item_V : Item
{
    public bool isWidthRect = false; //是否横向横列展开,做侧移动动画;

    public List<Item_H> mItemList;

    public override void Init<T>(List<T> list)
    {
        // The loop runs over the slots, not the data. With 4 slots and a 2-element list, slots 0
        // and 1 are shown and initialized, and slots 2 and 3 are hidden. Null slots are skipped.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mItemList[i] != null && list.Count > i) //和item的数量有关;
            {
                if (isWidthRect)
                {
                    RectSizeWith(mItemList[i].transform, i);
                }


                mItemList[i].gameObject.SetActive(true);
                mItemList[i].Init(list[i]);
            }
            else if (mItemList[i] != null)
            {
                mItemList[i].gameObject.SetActive(false); //不显示空的;
            }
        }
    }

    void RectSizeWith(Transform trans, int id = 0)
    {
        var trn = trans.localPosition;

        // For example, slot 2 on a 1080-wide screen gives 2*540*1080/1080 = 1080. The product is
        // formed in int before the float cast.
        trn.x = (float)(id * 540 * 1080) / UnityEngine.Screen.width;
        trans.localPosition = trn;
    }
}
