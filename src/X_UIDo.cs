/*
 * Fluent builder for opening a UI panel. Each call writes into the message of a private
 * X_UICommand or into an optional X_UIEnterMes and returns the same instance. UIEnter then passes
 * both to the enter manager. Message or UICommand should come first, because both replace the
 * message that later setters write to. Del removes only this component, not its GameObject.
 */
using UnityEngine;

public class X_UIDo : MonoBehaviour
{
    /// <summary>
    /// Setters below write to its currMes, which starts as an empty-named message.
    /// </summary>
    private X_UICommand _uICommand = new X_UICommand();
    /// <summary>
    /// Stays null unless a UISetB overload is called, and is then passed to Enter as null.
    /// </summary>
    private X_UIEnterMes _uIEnterMes = null;

    public X_UIDo UICommand(X_UICommand uICommand)
    {
        if (uICommand != null)
        {
            // Shares the message reference rather than copying it, so later setters also change
            // the caller's message. A null argument leaves the current message in place.
            _uICommand.currMes = uICommand.currMes;
        }
        return this;
    }
    public X_UIDo Message(string name, object classobject = null)
    {
        // Discards every setting made on the earlier message.
        _uICommand.currMes = new X_Message(name, classobject);
        return this;
    }
    /// <summary>
    ///  界面初始附加等待时间
    /// </summary>
    /// <param name="initWait"></param>
    /// <returns></returns>
    public X_UIDo UISetInitWait(float initWait = 0f)
    {
        if (_uICommand != null)
        {
            // Throws if UICommand supplied a command whose message is null.
            _uICommand.currMes.initWait = initWait;
        }
        return this;
    }
    /// <summary>
    /// 关闭自己
    /// </summary>
    /// <param name="closeDel"></param>
    /// <returns></returns>
    public X_UIDo UISetCloseDel(bool closeDel = false)
    {
        if (_uICommand != null)
        {
            _uICommand.currMes.closeDel = closeDel;
        }
        return this;
    }
    public X_UIDo UISetOCmoveTime(float opent = -1f, float closet = -1f)
    {
        if (_uICommand != null)
        {
            // Negative values are the defaults of X_Message.
            _uICommand.currMes.openMoveTime = opent;
            _uICommand.currMes.closeMoveTime = closet;
        }
        return this;
    }
    public X_UIDo UISetScreenOri(ScreenOrientation screenOri)
    {
        if (_uICommand != null)
        {
            _uICommand.currMes.screenOri = screenOri;
        }
        return this;
    }
    /// <summary>
    /// 打开前执行动作和等待时间
    /// </summary>
    /// <param name="act"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public X_UIDo UISetBeforeOpen(System.Action act = null, float time = 0f)
    {
        if (_uICommand != null)
        {
            _uICommand.currMes.beforeOpenAct = act;
            _uICommand.currMes.beforeOpenWait = time;
        }
        return this;
    }
    /// <summary>
    /// 关闭打开前执行动作和等待时间
    /// </summary>
    /// <param name="act"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    public X_UIDo UISetBeforeCloseAct(System.Action act = null, float time = 0f)
    {
        if (_uICommand != null)
        {
            _uICommand.currMes.beforeCloseAct = act;
            _uICommand.currMes.beforeCloseWait = time;
        }
        return this;
    }
    /// <summary>
    /// 关闭之前操作，root启动
    /// </summary>
    /// <returns></returns>
    public X_UIDo UISetBeforeCloseRoot()
    {
        if (_uICommand != null)
        {
            // Only turns the flag on; nothing in this builder turns it off.
            _uICommand.currMes.beforeCloseRoot = true;
        }
        return this;
    }
    /// <param name="rootDisable">启用父物体</param>
    /// <param name="rootDisableDoing">关闭父物体</param>
    /// <param name="resetInit">重置</param>
    /// <param name="otherdel">其他界面-响应前/关闭其他界面</param>
    /// <param name="bClose">先关闭别的再开</param>
    /// <returns></returns>
    public X_UIDo UISet( bool rootDisable = false, bool rootDisableDoing = true, bool resetInit = false, bool otherdel = false, bool bClose = false)
    {
        // Every flag is overwritten, so omitted arguments reset earlier UISet values to the
        // defaults.
        _uICommand.SetDelOpen(rootDisable, rootDisableDoing,resetInit,otherdel,bClose);
        return this;
    }
    /// <param name="isShowOther">显示其他界面</param>
    /// <returns></returns>
    public X_UIDo UISetIsShowOther( bool isShowOther = false )
    {
        _uICommand.SetIsShowOther(isShowOther);
        return this;
    }
    /// <summary>
    /// 角标
    /// </summary>
    /// <param name="openLaterTime"></param>
    /// <returns></returns>
    public X_UIDo UISetB( float openLaterTime = 0,bool bDel=false,bool bEnabled = false,  bool resetInit = false)
    {
        if (_uIEnterMes != null)
        {
            // Named arguments are needed because X_UIEnterMes takes otherDel second. otherDel is
            // always reset to false here, and an action set earlier is kept.
            _uIEnterMes.SetMes(openLaterTime, bDel: bDel, bEnabled: bEnabled, resetInit: resetInit);
        }
        else
        {
            _uIEnterMes = new X_UIEnterMes(openLaterTime, bDel: bDel, bEnabled: bEnabled, resetInit: resetInit);
        }
        return this;
    }
    /// <summary>
    /// 界面响应后等待
    /// </summary>
    /// <param name="openLateract"></param>
    /// <returns></returns>
    public X_UIDo UISetB(System.Action openLateract)
    {
        if (_uIEnterMes != null)
        {
            // Only the action changes, so UISetB(time) followed by UISetB(action) keeps both.
            _uIEnterMes.SetOpenLaterAct( openLateract );
           
        }
        else
        {
            _uIEnterMes = new X_UIEnterMes( openLateract );
        }
        return this;
    }
    /// <summary>
    /// UI属性设置
    /// </summary>
    /// <param name="at">锚点</param>
    /// <param name="ht">层级</param>
    /// <param name="pt">运动类型</param>
    /// <returns></returns>
    public X_UIDo UIInit(X_UIAnchorType at, X_UIHierarchyType ht = X_UIHierarchyType.panel, X_UIMoveType pt = X_UIMoveType.Default)
    {
        // Passes only three values; the root and reset options of X_UICommand.UIInit keep their
        // defaults.
        _uICommand.UIInit(at, ht, pt);
        return this;
    }

    public X_UIDo UIEnter(bool push = true)
    {
        // Sends the message as it stands now; setters called after this do not reopen the panel.
        X_Singleton<X_UIEnterMgr>.Instance.Enter(_uICommand, _uIEnterMes, push);
        return this;
    }

    public void Del()
    {
        // Destroy(this) removes the component.
        Destroy(this);
    }




}
