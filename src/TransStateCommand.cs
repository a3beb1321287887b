/*
 * Records a transform change as two TransState snapshots. Redo passes the new one to
 * DrawerMgr.GoodsTrans and undo passes the old one. It reports CommandType.NULL, and Valid always
 * returns false.
 */
using UnityEngine;


public class TransStateCommand : IMyCommand
{
    TransState mOldTransState;
    /// <summary>
    /// Public and settable, so the target state can be replaced after the command is built.
    /// </summary>
    public TransState NewTransState;

    public CommandType GetCommandType()
    {
        return CommandType.NULL;
    }
    public TransStateCommand(TransState oldTs , TransState newTs)
    {
        this.mOldTransState = oldTs;
        this.NewTransState = newTs;
    }
    public TransState OldTransState
    {
        get
        {
            return mOldTransState;
        }
    }

    void RemoveMe()
    {
    }
    public void Execute()
    {
        DrawerMgr.Instance.GoodsTrans(NewTransState);
    }
    public void ReDo()
    {
        this.Execute();
    }
    void UpdateDoorWinStatus()
    {
    }
    public void UnDo()
    {
        DrawerMgr.Instance.GoodsTrans(mOldTransState);
    }
    public void SetNewValueSafe(){}
    public void Clear()
    {

    }
    public bool Valid()
    {
        return false;
    }
}
