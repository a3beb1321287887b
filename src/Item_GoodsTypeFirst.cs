/*
 * A first-level category header row with two buttons. The row button flips the expanded state,
 * rotates the arrow and reports the text with the new state. The marker image, shown only when the
 * row is selected, clears the selection and reports the text. The owner supplies both callbacks
 * through the two setters, and without them clicks change nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Item_GoodsTypeFirst : MonoBehaviour
{
    private Action<string, bool> mClickHandler;
    private Action<string> mMClickHandler;
    public Text mText;
    public Image mImage;
    public Image expandImg;
    public bool select;
    public bool expand;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnButtonClicked);
        mImage.GetComponent<Button>().onClick.AddListener(OnMImageBtn);
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnButtonClicked);
        mImage.GetComponent<Button>().onClick.RemoveListener(OnMImageBtn);
    }
    public void SetClickCallBack(Action<string, bool> clickHandler)
    {
        mClickHandler = clickHandler;
    }
    public void SetMClickCallBack(Action<string> clickHandler)
    {
        mMClickHandler = clickHandler;
    }
    private void OnButtonClicked()
    {
        if (mClickHandler != null)
        {
            // The state flips only when a handler is set, so a row without a callback keeps its
            // arrow as it is.
            expand = !expand;
            DoExpand();
            mClickHandler(mText.text, expand);
        }
    }
    public void Init(string str, bool expand, bool select)
    {
        mText.text = str;
        this.expand = expand;
        this.select = select;
        mImage.enabled = select;
        // Hiding the marker also disables its button, so an unselected row cannot fire the clear
        // callback.
        mImage.GetComponent<Button>().enabled = select;
        DoExpand();
    }
    private void DoExpand()
    {
        // Expanded shows the arrow at 0 degrees, and collapsed rotates it 90 degrees about z.
        if (expand)
        {
            expandImg.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            expandImg.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
    }
    private void OnMImageBtn()
    {
        if (mMClickHandler != null)
        {
            select = false;
            mImage.enabled = false;
            mImage.GetComponent<Button>().enabled = false;
            mMClickHandler(mText.text);
        }
    }
}
