/*
 * Carries the per-entry options that X_UIDo.UISetB builds: a wait time, four flags and an action
 * to run after opening. The action and the time/flag group are set separately, by the two
 * constructors or by SetOpenLaterAct and SetMes, so setting one never clears the other.
 */
using System;
/// <summary>
/// 进入界面时，角标消息
/// </summary>
public class X_UIEnterMes
{
    /// <summary>
    /// 当打开界面响应并等待后，再响应创建的事件
    /// </summary>
   public  Action openLaterAct;
    /// <summary>
    /// 打开界面播放时干掉其他界面--弹窗dialog
    /// </summary>
    private bool otherDel;
    /// <summary>
    /// 打开界面播放重置  -设置-关于界面--释放资源开启进度
    /// </summary>
    private bool resetInit;
    /// <summary>
    /// 地址界面先关闭自己后打开
    /// </summary>
    private bool bEnabled;
    /// <summary>
    /// 弹出响应前自己释放响应前操作--先关闭自己的再开别的
    /// </summary>
    private bool bDel;
    /// <summary>
    /// 打开界面响应并等待
    /// </summary>
    private float openLaterTime = 0;

    /// <summary>
    /// Leaves the wait at 0 and every flag false.
    /// </summary>
    public X_UIEnterMes(Action _openLaterAct)
    {
        openLaterAct = _openLaterAct;
    }
    /// <summary>
    /// Leaves openLaterAct null.
    /// </summary>
    public X_UIEnterMes( float openLaterTime = 0,bool otherDel=false, bool bDel=false, bool bEnabled=false, bool resetInit=false )
    {
        this.openLaterTime = openLaterTime;
        this.otherDel = otherDel;
        this.resetInit = resetInit;
        this.bEnabled = bEnabled;
        this.bDel = bDel;
    }
    /// <summary>
    /// Overwrites all five values; any argument left out resets to 0 or false, while openLaterAct
    /// stays as it was.
    /// </summary>
    public void SetMes( float openLaterTime = 0, bool otherDel = false, bool bDel = false, bool bEnabled = false, bool resetInit = false )
    {
        this.openLaterTime = openLaterTime;
        this.otherDel = otherDel;
        this.resetInit = resetInit;
        this.bEnabled = bEnabled;
        this.bDel = bDel;
    }
    public void SetOpenLaterAct( Action _openLaterAct )
    {
        // Replaces the action and leaves the wait and flags as they were.
        openLaterAct = _openLaterAct;
    }

    /// <summary>
    /// 属性方法
    /// </summary>

    virtual public bool OtherDel
    {
        get {return otherDel; }
        set { otherDel = value; }
    }
    virtual public bool ResetInit
    {
        get { return resetInit; }
        set { resetInit = value; }
    }

    virtual public bool BEnabled
    {
        get { return bEnabled; }
        set { bEnabled = value; }
    }
    virtual public bool BDel
    {
        get { return bDel; }
        set { bDel = value; }
    }
    virtual public float OpenLaterTime
    {
        get { return openLaterTime; }
        set { openLaterTime = value; }
    }





}
