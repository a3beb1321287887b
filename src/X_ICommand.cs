/// <summary>
/// A window command kept on X_UIEnterMgr's stack.
/// </summary>
public interface X_ICommand
{
    void Clear();
    bool IsMsgValid();
    object MsgBody();
}
