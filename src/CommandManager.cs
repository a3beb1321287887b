/*
 * Keeps a bounded undo/redo history of editor commands and builds the commands for wall drawing,
 * goods creation and deletion, moves, selection, material changes and goods replacement. Each
 * AddCommand_ method wraps a change in an IMyCommand and hands it to PutCommand, which records it
 * without executing it. Undo and Redo move a single index over the list. CheckButtonStatus then
 * syncs both buttons and trims the oldest entry once more than ten are held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MyCommandStack : X_SingletonMonoBehaviour<MyCommandStack>
{
    private List<IMyCommand> commands = new List<IMyCommand>();
    /// <summary>
    /// Index of the most recently applied command. It ranges from -1 (nothing applied, or
    /// everything undone) to commands.Count - 1 (nothing left to redo).
    /// </summary>
    private int state = -1;

    public Button btnRedo;
    public Button btnUndo;


    void Start ()
    {
    }
    
    void OnEnable ()
    {
    }
    
    void OnDisable ()
    {
    }
    
    /// <summary>
    /// Both buttons must be set before Clear runs, because Clear ends in CheckButtonStatus, which
    /// writes their interactable flags and throws if either is null.
    /// </summary>
    public void Init (Button un, Button re)
    {
        this.btnRedo = re;
        this.btnUndo = un;
        // A new design page starts with an empty history.
        Clear();
    }

    public void Clear()
    {
        ClearCommands(commands);
        state = -1;
        CheckButtonStatus();
    }

    /// <summary>
    /// Each step is a full Redo call. Once nothing is left to redo, the remaining calls do nothing,
    /// and a levels value of zero or less runs no step.
    /// </summary>
    public void Redo(int levels)
    {
        for (int i = 1; i <= levels; i++)
        {
            Redo();
        }
    }

    public void Undo(int levels)
    {
        for (int i = 1; i <= levels; i++)
        {
            Undo();
        }
    }

    /// <summary>
    /// 检查按钮的状态
    /// </summary>
    void CheckButtonStatus()
    {
        btnRedo.interactable = state < commands.Count - 1;
        btnUndo.interactable = state > -1;
        // Caps the history at ten. When PutCommand creates an eleventh entry (Count 11, state 10),
        // the oldest entry is removed and state drops to 9, so it still points at the newest
        // command. In that case the button flags set above stay correct after the trim.
        if (commands.Count > 10)
        {
            commands.RemoveAt(0);
            state--;
        }
    }

    public void Redo()
    {
        if (commands.Count == 0)
            return;
        if (state < commands.Count - 1)
        {
            commands[state + 1].ReDo();
            state = state + 1;
            CheckButtonStatus();
            Debug.Log("当前执行恢复命令，命令位置：" + state + "   总命令：" + commands.Count);
        }
    }

    public void Undo()
    {
        if (commands.Count == 0)
            return;
        if (state > -1)
        {
            // Undo reverses the command at the current index itself and then steps back, so the
            // next Redo replays that same command.
            commands[state].UnDo();
            state--;
            CheckButtonStatus();
            Debug.Log("当前执行撤销命令，命令位置：" + state + "   总命令：" + commands.Count);
        }
    }
    
    /// <summary>
    /// A new command ends any redo path. With 5 commands and state 2 after two undos,
    /// RemoveRange(3, 2) drops indices 3 and 4, the new command lands at index 3 and state becomes
    /// 3.
    /// </summary>
    public void PutCommand(IMyCommand cmd)
    {
        //本次之前出现多次执行撤销的操作
        if (state < commands.Count - 1)
        {
            //移除撤销命令
            commands.RemoveRange(state + 1, commands.Count - state - 1);
        }
        commands.Add(cmd);
        state++;
        CheckButtonStatus();
        Debug.Log("撤销命令个数：" + commands.Count);
    }

    void ClearCommands(List<IMyCommand> cmds)
    {
        cmds.ForEach(cmd => {
            cmd.Clear();
        });
        cmds.Clear();
    }

    public void NewDrawWallCommand(HouseModel oldData, ParallelCommand pCmd = null)
    {
        // The new model is read from ApartmentMgr at the moment of the call, while the caller
        // supplies the model from before the edit.
        DrawWallCommand cmd = new DrawWallCommand(oldData,X_SingletonMonoBehaviour<ApartmentMgr>.Instance.GetDrawHouseModel());
        PutCommand(cmd);
    }
    public void AddCommand_CreateGoods (Goods g)
    {
        Debug.Log("加入操作库。。。创建物体");
        CreateGoodsCommand cmd = new CreateGoodsCommand(g);
        PutCommand(cmd);
    }
     public void AddCommand_DeleteGoods (Goods g)
    {
        Debug.Log("加入操作库。。。创建物体");
        DeleteGoodsCommand cmd = new DeleteGoodsCommand(g);
        PutCommand(cmd);
    }
    //物体变化（重定位）
    public void AddCommand_TransState (DragRotator3D dt3d)
    {
        Debug.Log("加入操作库。。。trans物体");
        // Both states are read from the dragger into the command before SetTransState is called on
        // it.
        TransStateCommand cmd = new TransStateCommand(dt3d.GetOldTransState(), dt3d.GetCurrTransState());
        PutCommand(cmd);
        dt3d.SetTransState();
    }

    public void AddCommand_Select (GameObject beforeG , GameObject afterG)
    {
        Debug.Log("加入操作库。。。选择物体");
        // A missing object, or one with neither component, keeps an empty uuid, and that empty
        // string is what SelectObj receives on undo or redo.
        string before_uuid = "";
        string after_uuid = "";
        if(beforeG && beforeG.GetComponent<DragRotator3D>())
            before_uuid = beforeG.GetComponent<DragRotator3D>().uuid;
        if(afterG && afterG.GetComponent<DragRotator3D>())
            after_uuid = afterG.GetComponent<DragRotator3D>().uuid;

        // Checked after DragRotator3D, so an object carrying both components is identified by its
        // WallFloorEdit uuid.
        if(beforeG && beforeG.GetComponent<WallFloorEdit>())
            before_uuid = beforeG.GetComponent<WallFloorEdit>().uuid;
        if(afterG && afterG.GetComponent<WallFloorEdit>())
            after_uuid = afterG.GetComponent<WallFloorEdit>().uuid;
        SelectCommand cmd = new SelectCommand(before_uuid,after_uuid);
        PutCommand(cmd);
    }
    public void AddCommand_MatC (MatC before , MatC after)
    {
        Debug.Log("加入操作库。。。切换材质");
        MatCommand cmd = new MatCommand(before, after);
        PutCommand(cmd);
    }
    public void AddCommand_ReplaceG (Goods before,Goods after, ReplaceMes _replaceMes)
    {
        Debug.Log("加入操作库。。。切换材质");
        ReplaceCommand cmd = new ReplaceCommand(before ,after, _replaceMes);
        PutCommand(cmd);
    }
}


public class TransState {
    public Vector3 position { get; set;}
    public Quaternion rotation { get; set; }
    /// <summary>
    /// Scale defaults to one for constructors that omit it. Position and rotation keep their
    /// defaults, and for Quaternion the default is all zeros, not identity.
    /// </summary>
    private Vector3 _scale = Vector3.one;
    public Vector3 scale
    { 
        set { _scale = value;}
        get{
            return _scale;
        }
    }

    public TransState(Vector3 pos, Quaternion rot,Vector3 scl)
    {
        position = pos;
        rotation = rot;
        _scale = scl;
    }

    public TransState(Vector3 pos)
    {
        position = pos;
    }

    public TransState(Quaternion rot)
    {
        rotation = rot;
    }
    public TransState()
    {}
}

/// <summary>
/// Redo recreates the goods at the saved 3D position unless ResUtil.IsHole reports its place as a
/// hole. Undo deletes it through the DeleteSelectGoods message.
/// </summary>
public class CreateGoodsCommand : IMyCommand
{
    Goods mGoods;
    model_goods mData;
    Vector2 mPos2d;
    Vector3 mPos3d;

    public void Execute()
    {
        if (!ResUtil.IsHole(mData.place))
        {
            DrawerMgr.Instance.CreateUndoGoods(mGoods, mPos3d, false);
        }
    }
    public Vector2 Pos2d
    {
        get
        {
            return mPos2d;
        }
    }
    public Vector3 Pos3d
    {
        get
        {
            return mPos3d;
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

    public CreateGoodsCommand(Goods goods)
    {
        this.mGoods = goods;
        this.mData = goods.data;
        this.mPos2d = goods.Thumb.RectTran.anchoredPosition;
        this.mPos3d = goods.DragRotator.oldTs.position;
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

public class DeleteGoodsCommand : IMyCommand
{
    Goods mGoods;
    model_goods mData;
    Vector2 mPos2d;
    Vector3 mPos3d;

    public void Execute()
    {
        AssignSys.Invoke("DeleteSelectGoods", mGoods);
    }
    public Vector2 Pos2d
    {
        get
        {
            return mPos2d;
        }
    }
    public Vector3 Pos3d
    {
        get
        {
            return mPos3d;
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

    public DeleteGoodsCommand(Goods goods)
    {
        this.mGoods = goods;
        this.mData = goods.data;
        this.mPos2d = goods.Thumb.RectTran.anchoredPosition;
        // Records the world position before deletion (a selected goods sits at zero under the
        // selection root) so undo can recreate the goods in the same spot.
        this.mPos3d = goods.GoGoods.transform.position;
    }

    public void ReDo()
    {
        this.Execute();
    }

    public void UnDo()
    {
        if (!ResUtil.IsHole(mData.place))
        {
            DrawerMgr.Instance.CreateUndoGoods(mGoods, mPos3d, true);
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
