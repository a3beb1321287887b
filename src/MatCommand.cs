/*
 * Records a material change as a pair of MatC values. Redo applies the after value through
 * TransfromMgr.SetSelectObjMat, and undo applies the before value the same way. MatC bundles a
 * uuid, the Material, optional goods data and an isStart flag.
 */
using UnityEngine;

public class MatCommand : IMyCommand
{
    private MatC beforeMat;
    private MatC afterMat;

    public void Execute()
    {
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.SetSelectObjMat(afterMat);
    }
    public CommandType GetCommandType()
    {
        return CommandType.GenerateGoods;
    }

    /// <summary>
    /// The first argument is the value before the change, the second the value after it.
    /// </summary>
    public MatCommand(MatC a,MatC b)
    {
        this.beforeMat = a;
        this.afterMat = b;
    }

    public void ReDo()
    {
        this.Execute();
    }

    public void UnDo()
    {
         X_SingletonMonoBehaviour<TransfromMgr>.Instance.SetSelectObjMat(beforeMat);
    }
    public void Clear(){}
    public void SetNewValueSafe(){}
    public bool Valid()
    {
        return false;
    }
}
public class MatC
{
    public string uuid = "";//标识UUID
    public Material mat = null;//材质
    public model_goods model_Goods = null;//服务器保存数据
    public bool isStart = false;
    public MatC(){}

    public MatC(string _uuid,Material _mat,model_goods _model_Goods = null,bool _isStart = false)
    {
        this.uuid = _uuid;
        this.mat = _mat;
        this.model_Goods = _model_Goods;
        this.isStart = _isStart;
    }
}
