/*
 * Records replacing one goods with another. Redo calls DrawerMgr.ReplaceGoods to put the new goods
 * in place of the old one, and undo calls it with the roles swapped. Both pass the stored
 * ReplaceMes, and a new goods placed in a hole is skipped on redo.
 */
using UnityEngine;

//更换商品（一键搭配）
public class ReplaceCommand : IMyCommand
{
    Goods oldGoods;
    Goods newGoods;
    ReplaceMes replaceMes;
    public void Execute()
    {
        // Redo skips hole-placed goods, so undo below skips one that is no longer there.
        if (!ResUtil.IsHole(newGoods.data.place))
        {
            DrawerMgr.Instance.ReplaceGoods(newGoods.data , oldGoods, null, newGoods, replaceMes);
        }
    }

    public ReplaceMes ReplaceMes
    {
        get
        {
            return replaceMes;
        }
    }
    public CommandType GetCommandType()
    {
        return CommandType.GenerateGoods;
    }

    public ReplaceCommand(Goods _oldgoods,Goods _newgoods, ReplaceMes _replaceMes)
    {
        this.oldGoods = _oldgoods;
        this.newGoods = _newgoods;
        this.replaceMes = _replaceMes;
    }

    public void ReDo()
    {
        this.Execute();
    }

    public void UnDo()
    {
       // Undo still runs for a hole-placed new goods as long as it is not marked deleted. It is
       // skipped only when both conditions hold.
       if (!ResUtil.IsHole(newGoods.data.place) || !newGoods.isDeleted)
       {
           DrawerMgr.Instance.ReplaceGoods(oldGoods.data , newGoods , null, oldGoods, replaceMes);
       }
    }

    public void Clear()
    {

    }
    public void SetNewValueSafe()
    {

    }
    public bool Valid()
    {
        return false;
    }
}
public class ReplaceMes
{
    /// <summary>
    /// Position and rotation handed to ReplaceGoods on both redo and undo.
    /// </summary>
    public Vector3 pos;
    public Quaternion rot;
    public ReplaceMes()
    {

    }
    public ReplaceMes(Vector3 _pos,Quaternion _rot)
    {
        this.pos = _pos;
        this.rot = _rot;
    }
}
