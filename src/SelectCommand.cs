/*
 * Records a selection change as two uuids. Redo selects the after uuid and undo reselects the
 * before one, both through TransfromMgr.SelectObj. Either uuid may be empty.
 */
using UnityEngine;

public class SelectCommand : IMyCommand
{
    private string before_uuid;
    private string after_uuid;

    public void Execute()
    {
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.SelectObj(after_uuid);
    }

    public CommandType GetCommandType()
    {
        return CommandType.GenerateGoods;
    }

    public SelectCommand(string a,string b)
    {
        before_uuid = a;
        after_uuid = b;
    }

    public void ReDo()
    {
        this.Execute();
    }

    public void UnDo()
    {
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.SelectObj(before_uuid);
    }
    public void Clear(){}
    public void SetNewValueSafe(){}
    public bool Valid()
    {
        return false;
    }
}
