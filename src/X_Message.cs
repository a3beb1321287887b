using System;
using UnityEngine;

/// <summary>
/// UI界面使用
/// </summary>
public class X_Message : X_IMessage
{
    /// <summary>
    /// 消息体，用于存储对应脚本预制件名称,可为key,以后可以换Enum，减少string游戏开销
    /// </summary>
    string m_Name;
    /// <summary>
    /// 消息体，用于存储参数
    /// </summary>
    object m_body;
    /// <summary>
    /// Chains to the two-argument constructor with a null Body.
    /// </summary>
    public X_Message(String name = "") : this(name, null)
    {

    }
    /// <summary>
    /// /层级
    /// </summary>
    public X_UIHierarchyType hierarchyType = X_UIHierarchyType.panel;
    /// <summary>
    /// 锚点
    /// </summary>
    public X_UIAnchorType anchorType = X_UIAnchorType.stretchAll;
    /// <summary>
    /// 额外等待时间，比打开登房间之类还会慢
    /// </summary>
    public float initWait = 0f;
    public ScreenOrientation screenOri = ScreenOrientation.Portrait;
    /// <summary>
    /// 运动类型
    /// </summary>
    public X_UIMoveType uiMoveType;
    /// <summary>
    /// 打开界面运行时，隐藏其他界面 ,b3dCameraEnabled,Canvasdis 相反
    /// </summary>
    public bool otherEnabled = false;
    /// <summary>
    /// 打开界面播放时干掉其他界面--弹窗dialog
    /// </summary>
    public bool otherDel = false;
    /// <summary>
    /// 打开界面播放时，先关闭自己--解决对话框Dialog先关闭自己
    /// </summary>
    public bool closeDel = false;
    /// <summary>
    /// 打开界面播放重置  -设置-关于界面--释放资源开启进度
    /// </summary>
    public bool resetInit = false;
    /// <summary>
    /// 打开界面播放重置 -- 启用父物体
    /// </summary>
    public bool rootDisable = false;
    /// <summary>
    /// 打开界面播放 隐藏自己 --
    /// </summary>
    public bool rootDisableDoing = true;
    /// <summary>
    /// 打开界面播放响应前操作--先关闭别的再开
    /// </summary>
    public bool beforeClose = false;
    /// <summary>
    /// 打开界面播放响应前操作--关闭之前操作，root启动
    /// </summary>
    public bool beforeCloseRoot = false;

    /// <summary>
    /// 关闭时传入消息,再关闭
    /// </summary>
    public Action beforeOpenAct;
    /// <summary>
    /// 打开时传入消息,再打开
    /// </summary>
    public Action beforeCloseAct;
    /// <summary>
    /// 再关闭等待
    /// </summary>
    public float beforeCloseWait;
    /// <summary>
    ///  再打开等待
    /// </summary>
    public float beforeOpenWait;
    /// <summary>
    /// 时间 负值0
    /// </summary>
    public float closeMoveTime=-1;
    /// <summary>
    ///  ，时间 负值1.2
    /// </summary>
    public float openMoveTime=-1;


    /// <summary>
    /// Both constructors set the value through Body, so a subclass override of it also sees the
    /// initial value.
    /// </summary>
    public X_Message(String name, object classobj) : base()
    {
        m_Name = name;
        Body = classobj;
    }

    /// <summary>
    /// X_UICommand.Clear closes the UI by this value.
    /// </summary>
    public virtual string CurrName
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    public virtual object Body
    {
        get { return m_body; }
        set
        {
            m_body = value;
        }
    }

    override public string ToString()
    {
        // Returns fixed text; the name is not included.
        return "Notification Name: ";
    }

}
