/*
 * Mirrors a Toggle's state onto an optional Image and Text. Each value change calls SetOn, which
 * first passes the new state to one stored callback. It then applies either the "changed" or the
 * "original" set of sprite, colours, label text, font size and boldness. Each visual property is
 * touched only when its flag is set, so unflagged properties keep whatever the scene gave them.
 * The listener exists only while the component is enabled, and enabling can force the off
 * appearance without altering the Toggle's own isOn value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleXX : MonoBehaviour
{
    /// <summary>
    /// When true, every enable calls SetOn(false), which also runs the stored callback with false.
    /// </summary>
    public bool isOnEnableReset;
    [Space(10)]
    public Image img;
    public Text nameL;
    public Sprite originalSprite;
    public Sprite changedSprite;
    public bool imgColorChanged;
    public bool imgColorChanged_l;
    public bool nameChanged;
    public string originalLabel;
    public string changedLabel;
    public bool sizeChanged;
    public int originalLabelSize;
    public int changedLabelSize;
    public bool BoldChanged;
    public bool textColorChanged = true;
    public Color originalColor = Color.white;
    public Color changedColor = Color.white;
    public Color originalImgColor = Color.white;
    public Color changedImgColor = Color.white;
    /// <summary>
    /// Only one callback is kept; AddAction replaces any earlier one.
    /// </summary>
    private Action<bool> action;


    private void OnEnable()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(SetOn);
        if (isOnEnableReset)
        {
            SetOn(false);
        }
    }

    private void OnDisable()
    {
        GetComponent<Toggle>().onValueChanged.RemoveListener(SetOn);
    }

    public void AddAction(Action<bool> _action)
    {
        action = _action;
    }
    public void SetOn(bool b)
    {
        // The callback runs before any visuals change, including on the reset from OnEnable.
        action?.Invoke(b);
        if (b)
        {
            //文字粗体变化、文字颜色、大小改变，图标改变
            if (img)
            {
                // A missing sprite leaves the current sprite in place rather than clearing it.
                if (changedSprite != null)
                {
                    img.sprite = changedSprite;
                }
                // This flag shares changedColor/originalColor with the text; when
                // imgColorChanged_l is also set, the next block overwrites the colour with
                // changedImgColor.
                if (imgColorChanged)
                {
                    img.color = changedColor;
                }
                if (imgColorChanged_l)
                {
                    img.color = changedImgColor;
                }
            }
            // Text colour defaults to on, so with both colours left white the label is still set
            // to white on every change.
            if (nameL&&textColorChanged)
            {                
                nameL.color = changedColor;
            }
            if (nameL && nameChanged)
            {
                nameL.text = changedLabel;
            }
            if (nameL && sizeChanged)
            {
                nameL.fontSize = changedLabelSize;
            }
            if (nameL && BoldChanged)
            {
                nameL.fontStyle = FontStyle.Bold;
            }
        }
        else
        {
            //文字粗体变化、文字颜色、大小改变，图标改变
            if (img)
            {
                // The same null rule applies to the original sprite, so the image keeps the
                // changed sprite if no original was assigned.
                if (originalSprite != null)
                {
                    img.sprite = originalSprite;
                }
                if (imgColorChanged)
                {
                    img.color = originalColor;
                }
                if (imgColorChanged_l)
                {
                    img.color = originalImgColor;
                }
            }
            if (nameL&&textColorChanged)
            {               
                nameL.color = originalColor;
            }
            if (nameL && nameChanged)
            {               
                nameL.text = originalLabel;
            }
            if (nameL && sizeChanged)
            {
                nameL.fontSize = originalLabelSize;
            }
            if (nameL && BoldChanged)
            {
                nameL.fontStyle = FontStyle.Normal;
            }
        }

    }


}
