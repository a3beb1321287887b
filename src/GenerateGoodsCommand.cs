/*
 * Wraps a generated goods for the history, with the constructor snapshotting the goods, its data
 * and its thumbnail's 2D anchored position. Execute and ReDo leave the scene unchanged, UnDo
 * deletes the goods through the DeleteSelectGoods message, and Valid always returns false.
 */
using UnityEngine;

public class GenerateGoodsCommand : IMyCommand
{
    Goods mGoods;
    model_goods mData;
    Vector2 mPos2d;

    public void Execute()
    {
    }
    public Vector2 Pos2d
    {
        get
        {
            return mPos2d;
        }
    }
    public Goods GenGoods
    {
        set
        {
            mGoods = value;
        }
        get
        {
            return mGoods;
        }
    }
    public CommandType GetCommandType()
    {
        return CommandType.GenerateGoods;
    }

    public GenerateGoodsCommand(Goods goods)
    {
        this.mGoods = goods;
        this.mData = goods.data;
        this.mPos2d = goods.Thumb.RectTran.anchoredPosition;
    }

    public void ReDo()
    {
        this.Execute();
    }

    public void UnDo()
    {
         AssignSys.Invoke("DeleteSelectGoods", mGoods);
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
