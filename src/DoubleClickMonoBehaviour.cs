using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

//自定义事件触发多个事件方法（失活框内: 单击空白无焦点 单击坐标轴无响应 双击空白无焦点）
public class DoubleClickEvent : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Click counting starts at the first click, and the coroutine resolves it after dbClickTimeLmt
    /// seconds.
    /// </summary>
    int mouseClicks = 0; //鼠标按下次数
    bool mouseClicksStarted = false; //判断是否开始计数
    public float dbClickTimeLmt = 0.25f;

    public ClickEvent doubleClicked;  //双击事件
    [HideInInspector]
    public ClickEvent singleClicked;  //单击事件
    
    //Unity鼠标接口点击时触发
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        mouseClicks++; //按下一次，计数器+1
        // Later clicks inside the window only raise the count and start no further checks.
        if (mouseClicksStarted) //判断是否开始
            return;
        mouseClicksStarted = true; //开始计数
        // 等间隔检测是单击还是双击，不加协程会出现单击时的空状态
        StartCoroutine(checkMouseDoubleClick(eventData));
    }

    /// <summary>
    /// 检测单击或双击
    /// </summary>
    /// <returns>The mouse double click.</returns>
    IEnumerator checkMouseDoubleClick(PointerEventData eventData)
    {
        yield return new WaitForSeconds(dbClickTimeLmt); //等待
        // Two or more clicks within the window, for example three clicks inside 0.25 s, fire a
        // single double-click event.
        if (mouseClicks > 1)
        {
            // 双击事件
            if (doubleClicked != null)
                doubleClicked.Invoke(eventData);
        }
        else
        {
            //单击事件
            if (singleClicked != null)
                singleClicked.Invoke(eventData);
        }
        // Resets the state so the next click starts a new window.
        mouseClicksStarted = false; //改变状态
        mouseClicks = 0; //清零计数器
    }
}

[System.Serializable]
public class ClickEvent : UnityEngine.Events.UnityEvent<PointerEventData>
{
}

/// <summary>
/// Click handler that tells a single click from a double click.
/// </summary>
public interface IDoubleClick : IPointerClickHandler
{
    void DoubleClick();
    void SingleClick();
}

//自定义事件接口方法（无响应 循环相应DoubleClick,SingleClick 目前没有选择性触发）
public class DoubleClickMonoBehaviour : MonoBehaviour, IDoubleClick
{
    int mouseClicks = 0; //鼠标按下次数
    bool mouseClicksStarted = false; //判断是否开始计数
    public float dbClickTimeLmt = 0.25f;

    //Unity鼠标接口点击时触发
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        mouseClicks++; //按下一次，计数器+1
        if (mouseClicksStarted) //判断是否开始
            return;
        mouseClicksStarted = true; //开始计数
        // Invoke calls by method name, so renaming checkMouseDoubleClick breaks detection
        // silently.
        Invoke("checkMouseDoubleClick", dbClickTimeLmt); //等间隔检测是单击还是双击，不加协程会出现单击时的空状态
    }

    /// <summary>
    /// 检测单击或双击
    /// </summary>
    void checkMouseDoubleClick()
    {
        if (mouseClicks > 1)
        {
            DoubleClick();
        }
        else
        {
            SingleClick();
        }
        mouseClicksStarted = false; //改变状态
        mouseClicks = 0; //清零计数器
    }

    /// <summary>
    /// 双击事件
    /// </summary>
    public virtual void DoubleClick()
    {
    }

    /// <summary>
    /// 单击事件
    /// </summary>
    public virtual void SingleClick()
    {

    }
}
