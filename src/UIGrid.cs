/*
 * Lays out the children of a RectTransform in left-to-right rows that wrap at the screen width,
 * anchoring each child to the parent's top-left corner. OnCheckGrid defers the layout in a
 * coroutine until the child count reaches the expected number, then waits one more frame before
 * placing. Children whose row starts below the parent's height minus bottom padding are
 * deactivated.
 */
using System.Collections;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    //尺寸
    Vector2 size = Vector2.zero;
    //边距
    public Vector4 Pading = Vector4.zero;
    //间距:x-水平，y-竖直
    public Vector2 Spacing = Vector2.zero;


    void Start()
    {
        
    }
    public void OnCheckGrid(int count)
    {
        StartCoroutine(CheckGridIE(count));
    }
    IEnumerator CheckGridIE(int count)
    {
        // If the count never matches, this waits forever.
        while (transform.childCount!=count)
        {
            yield return null;
        }
        yield return null;
        CheckGrid();
        StopCoroutine(CheckGridIE(count));
    }
    void CheckGrid()
    {
        // Width comes from the screen, not from this RectTransform, so the grid assumes it spans
        // the full screen width.
        size = new Vector2(Screen.width, GetComponent<RectTransform>().rect.height);
        //下一个子物体的X和Y位置
        float tarX = Pading.x;
        float tarY = 0;
        //当前头顶离父物体头顶距离
        float curTop = Pading.z;
        //行数计数
        int hangshu = 0;

        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform c = transform.GetChild(i).GetComponent<RectTransform>();
            if (c)
            {
                #region 获得子物体的尺寸，以定义自身中心为锚点
                c.anchorMax = Vector2.up;
                c.anchorMin = Vector2.up;
                #endregion
                // tarX ends as this child's right edge plus spacing.
                tarX += c.sizeDelta.x + Spacing.x;
                if (tarY < c.sizeDelta.y + Spacing.y) tarY = c.sizeDelta.y + Spacing.y;

                #region 转行
                if (tarX > size.x - Pading.y)
                {
                    hangshu++;
                    //y坐标更改
                    curTop += tarY;
                    //x坐标更改（一行下面一个的第一个）
                    tarX = c.sizeDelta.x + Spacing.x + Pading.x;
                    //头顶y作为此行最大高度
                    tarY = c.sizeDelta.y + Spacing.y;
                }
                #endregion

                // The centre is tarX minus half the width minus spacing. With left padding 10,
                // spacing 5 and width 100, the first child gets tarX 115 and x 60, so its left
                // edge sits at 10.
                c.anchoredPosition = new Vector2(tarX - c.sizeDelta.x * 0.5f - Spacing.x, -curTop - tarY * 0.5f + Spacing.y);

                if (curTop > size.y-Pading.w)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }

            }
        }
    }


}
