/*
 * Displays one goods line of a DIY 3D order and keeps its checkbox in step with the row's data. A
 * toggle change is written into the Diy3dOrder and passed on through its callback. A
 * "Diy3dOrderAllSelect" broadcast sets the toggle, and that change then takes the same path.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class Item_H_Diy3dOrder : Item_H
{
    public Text objName, brand, num,size, price,intro;
    public Toggle select;

    Diy3dOrder data;

    /// <summary>
    /// Row data. id defaults to -1 and num to 1. select keeps the checkbox state between Init
    /// calls, and selectAct is told of every toggle change.
    /// </summary>
    public class Diy3dOrder
{
        public int id=-1;
        public model_goods data;
        public int num = 1;
        public bool select;
        public string intro = "";
        public Action<bool> selectAct;

        public Diy3dOrder(int _id, model_goods _data,int _num,  Action<bool> _sa = null)
        {
            id = _id;
            data = _data;
            num = _num;
            selectAct = _sa;
        }
    }

    void OnEnable()
    {
        select.onValueChanged.AddListener(OnSelect);

        AssignSys.AddAss<bool>("Diy3dOrderAllSelect", AllSelect);
    }

    void OnDisable()
    {
        select.onValueChanged.RemoveAllListeners();

        AssignSys.RemoveAt<bool>("Diy3dOrderAllSelect", AllSelect);
    }

    async public override void Init<T>(T t)
    {
        // The texts are filled only after this delay. Because Init is async void, it returns to
        // its caller before any of them are set.
        await new WaitForSeconds(0.01f);

        data = t as Diy3dOrder;
        if (data != null && data.data != null)
        {
            objName.text = data.data.name;
            brand.text = X_SqlMgr.RectStringCET(data.data.brand);
            num.text =data.num.ToString();
            // For example, 120, 60 and 75 are shown as 120*60*75.
            size.text =data.data.length + "*" + data.data.width + "*" + data.data.height;
            price.text = data.data.sell_price.ToString();
            // Setting isOn raises onValueChanged only when the value actually changes. In that
            // case OnSelect stores the same value back and calls selectAct.
            select.isOn = data.select;
        }
    }

    /// <summary>
    /// Called by the shared all-select broadcast. The resulting toggle change then goes through
    /// OnSelect, just like a user click.
    /// </summary>
    void AllSelect(bool b)
    {
        select.isOn = b;
    }
    void OnSelect(bool b)
    {
        if (data != null)
        {
            data.select=b;
            data.selectAct?.Invoke(b);
        }
    }
}
