/*
 * Switches an Image's sprite and colour, and a Text's colour, between an original and a changed
 * look when OnChanged is called with true or false; isImg and isColor pick which properties
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonX : MonoBehaviour
{
    public Image image = null;
    public Text label = null;//抖拖后面的字

    [Space(10)]//参数间隔
    public bool isImg = false;//是否切换图片
    public Sprite originalSprite;//原来图片
    public Sprite changedSprite;//改变后图片

    [Space(10)]//参数间隔
    public bool isColor = false;//是否切换颜色
    public Color originalColor;//原来颜色
    public Color changedColor;//改变后颜色

    /// <summary>
    /// The label never gets a sprite, only the colour, and only when isColor is on. A null image or
    /// label is skipped without error, so either can be left empty.
    /// </summary>
    public void OnChanged(bool b)
    {
        if (b)
        {
            if (image)
            {
                if (isImg)
                {
                    image.sprite = changedSprite;
                }
                if (isColor)
                {
                    image.color = changedColor;
                }
            }
            if (label && isColor)
            {
                label.color = changedColor;
            }
        }
        else
        {
            if (image)
            {
                if (isImg)
                {
                    image.sprite = originalSprite;
                }
                if (isColor)
                {
                    image.color = originalColor;
                }
            }
            if (label && isColor)
            {
                label.color = originalColor;
            }
        }
    }
}
