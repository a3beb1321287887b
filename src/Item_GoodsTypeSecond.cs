/*
 * A second-level category row that flips its selected flag on each click, shows the marker image
 * to match, and reports the id with the new state to the callback set through SetClickCallBack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Item_GoodsTypeSecond : MonoBehaviour
{
    private Action<int, bool> mClickHandler;
    public Text mText;
    public Image mImage;
    /// <summary>
    /// Stays -1 until Init, so a click before Init reports -1.
    /// </summary>
    private int id = -1;
    public bool select;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnButtonClicked);
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnButtonClicked);
    }
    public void Init(int id, string str, bool b)
    {
        this.id = id;
        mText.text = str;
        select = b;
        mImage.enabled = select;
    }
    public void SetClickCallBack(Action<int, bool> clickHandler)
    {
        mClickHandler = clickHandler;
    }
    private void OnButtonClicked()
    {
        // The flag and marker flip even when no handler is set.
        if (select)
        {
            select = false;
        }
        else
        {
            select = true;
        }
        mImage.enabled = select;
        if (mClickHandler != null)
        {
            mClickHandler(id, select);
        }
    }
}
