/*
 * Undoes and redoes a house drawing step by swapping whole house models. Redo loads the model
 * captured after the edit into ApartmentMgr, and undo loads the one from before. Clear drops both
 * models, after which Valid reports false.
 */
using UnityEngine;

//房屋
public class DrawWallCommand : IMyCommand
{
    HouseModel mOldData;
    HouseModel mNewData;
    public DrawWallCommand(HouseModel oldData,HouseModel newData)
    {
        mOldData = oldData;
        mNewData = newData;
    }
    public CommandType GetCommandType()
    {
        return CommandType.DrawWall;
    }
    public void Execute()
    {
        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.OnHouseLoad(mNewData);
    }
    public void ReDo()
    {
        this.Execute();
    }
    public void UnDo()
    {
        X_SingletonMonoBehaviour<ApartmentMgr>.Instance.OnHouseLoad(mOldData);
    }
    public void SetNewValueSafe(){}
    public void Clear()
    {
        mOldData = null;
        mNewData = null;
    }
    public bool Valid()
    {
        return mOldData != null ? true : false;
    }
}
