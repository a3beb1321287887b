using UnityEngine;

/// <summary>
/// UI相关类
/// </summary>
public class X_UICommand : X_ICommand
{
    /// <summary>
    /// Starts with a message whose Body is null, so IsMsgValid is false until Init.
    /// </summary>
    public X_Message currMes = new X_Message("");

    public void Init(X_Message msg)
    {
        // Later setters write into the passed object itself.
        currMes = msg;
    }

    /// <summary>
    /// 检查消息是否为空
    /// </summary>
    /// <returns></returns>
    public bool IsMsgValid()
    {
        if (currMes == null)
            return false;
        if (currMes.Body == null)
            return false;
        return true;
    }
    /// <summary>
    /// 返回消息体对象
    /// </summary>
    /// <returns></returns>
    public object MsgBody()
    {
        // There is no null check here; call IsMsgValid first.
        return currMes.Body;
    }
    /// <summary>
    /// 清空消息
    /// </summary>
    public virtual void Clear()
    {
        // Closes the screen registered under the message's name.
        if (currMes != null)
        {
            X_Singleton<X_UIManager>.Instance.CloseUI(currMes.CurrName,true);
        }
    }
    /// <summary>
    /// 设置是否显示其他UI
    /// </summary>
    /// <param name="isShowOther"></param>
    public void SetIsShowOther(bool isShowOther)
    {
        // Requires currMes to be non-null, unlike UIInit.
        currMes.otherEnabled = isShowOther;
    }

    /// <summary>
    /// 打开和关闭设置
    /// </summary>
    /// <param name="rootDisable">原父物体启用</param>
    /// <param name="rootDisableDoing">打开进行隐藏</param>
    /// <param name="resetInit">重置初始化</param>
    /// <param name="otherdel">其他界面关闭</param>
    /// <param name="beforeClose">先关闭别的，再打开此界面</param>
    public void SetDelOpen( bool rootDisable, bool rootDisableDoing, bool resetInit, bool otherdel, bool beforeClose)
    {
        currMes.rootDisable = rootDisable;
        currMes.rootDisableDoing = rootDisableDoing;
        currMes.resetInit = resetInit;
        currMes.otherDel = otherdel;
        currMes.beforeClose = beforeClose;
    }
    /// <summary>
    /// 界面初始化最基本属性
    /// </summary>
    /// <param name="at">锚点类型</param>
    /// <param name="ht">层级 </param>
    /// <param name="pt">定位类型</param>
    /// <param name="_rootDisable">认父物体启用</param>
    /// <param name="resetInit">重置初始化</param>
    public void UIInit(X_UIAnchorType at, X_UIHierarchyType ht, X_UIMoveType pt, bool _rootDisable=false, bool resetInit = false)
    {
        if (currMes == null)
            return;
        currMes.hierarchyType = ht;
        currMes.anchorType = at;
        currMes.uiMoveType = pt;
    }
}
