/*
 * Keeps a stack of UI commands as navigation history and runs the transition from the window on
 * top to the next one. Enter records a command and moves forward, Undo pops one and moves back
 * with the slide direction reversed, and Clear trims the history to its bottom entry. Each
 * transition runs as a chain. DoEnter runs the orientation change, hooks and waits, then ExecuteX0
 * opens the window through X_UIManager. ExecuteX1 runs once the window's delayed-open callback
 * fires, and EnterEnd closes the old window and applies the sibling and root settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//**********************************************************
//-----UI管理器
//-----包括进入命令栈等
//**********************************************************

public class X_UIEnterMgr : X_Singleton<X_UIEnterMgr>
{
    /// <summary>
    /// History of entered commands; the bottom entry is treated as the root and is never popped by
    /// Undo or Clear.
    /// </summary>
    public Stack<X_ICommand> x_ICommands = new Stack<X_ICommand>();
    public void Enter(X_ICommand x_ICommand,X_UIEnterMes em = null,bool push = true)
    {
        if(x_ICommand == null)
        {
            return;
        }

        // The previous top is read before pushing, so it is the window that gets closed; with push
        // false the new window opens without being recorded, and the old top stays on the stack.
        X_ICommand oldCommand = null;
        if(x_ICommands.Count > 0)
        {
            oldCommand = x_ICommands.Peek();
        }

        if(push)
        {
            x_ICommands.Push(x_ICommand);
        }
        
        DoEnter(oldCommand,x_ICommand,em);
    }

    public bool Undo()
    {
        // With one entry or none there is nothing to go back to, so the root command stays in
        // place.
        if(x_ICommands.Count <= 1)
        {
            return false;
        }
        var ic = x_ICommands.Pop();
        if(ic != null)
        {
            // Arguments are swapped relative to Enter: the popped command is the one closing, the
            // new top is the one reopening, and enter false selects the reversed slide.
            DoEnter(ic,x_ICommands.Peek(),null,false);
        }
        else
        {
            return false;
        }
        return true;
    }

    //清除栈中所有记录
    public void Clear()
    {
        int delIndex = 0;
        // Pops down to one entry rather than zero, keeping the same root that Undo preserves.
        while(x_ICommands.Count > 1)
        {
            x_ICommands.Pop();
            delIndex += 1;
        }
    }

    /// <summary>
    /// Runs as async void, so callers return at once while the waits below delay the rest of the
    /// transition.
    /// </summary>
    private async void DoEnter(X_ICommand a,X_ICommand b,X_UIEnterMes em,bool enter = true)
    {
        X_UICommand ma = a as X_UICommand;
        X_UICommand mb = b as X_UICommand;

        if(mb != null && mb.currMes != null)
        {
            if (mb.currMes.screenOri != Screen.orientation)
            {
                // Switching to portrait waits 0.28 s, just under the 0.3 s rotation time, before
                // continuing; other orientations rotate in 0.1 s without waiting.
                if(mb.currMes.screenOri == ScreenOrientation.Portrait)
                {
                    X_WindowManager.SetScreenOrientation(mb.currMes.screenOri, 0.3f);
                    await new WaitForSeconds(0.28f);
                }
                else
                {
                    X_WindowManager.SetScreenOrientation(mb.currMes.screenOri, 0.1f);
                }
            }

            if(mb.currMes != null)
            {
                // The hooks and waits run in a fixed order: the incoming window's hook and delay
                // first, then the outgoing window's, all before anything opens.
                mb.currMes.beforeOpenAct?.Invoke();

                if (mb.currMes.beforeOpenWait > 0)
                {
                    await new WaitForSeconds(mb.currMes.beforeOpenWait);
                }
            }
        }
        if(ma != null && ma.currMes != null)
        {
            ma.currMes.beforeCloseAct?.Invoke();
            
            if (ma.currMes.beforeCloseWait > 0)
            {
                //延时后关闭
                await new WaitForSeconds(ma.currMes.beforeCloseWait);
            }
        }
        X_UIMoveType xushuAni = mb.currMes.uiMoveType;
        // Going back reverses a slide. For example, a window that entered from Left is undone
        // toward Right. The closing window's type is used whenever one exists; the incoming
        // window's type is used only when there is none.
        if(!enter)
        {
            if(a == null && b != null)
            {
                xushuAni = GetInverse(mb.currMes.uiMoveType);
            }
            else
            {
                xushuAni = GetInverse(ma.currMes.uiMoveType);
            }
        }
        // ma is passed only when the original command was non-null; a command that is not an
        // X_UICommand also yields null here.
        ExecuteX0(enter,a == null ? null : ma,mb,em,xushuAni);
    }

    private void ExecuteX0(bool enter,X_UICommand ma,X_UICommand mb,X_UIEnterMes em,X_UIMoveType moveType)
    {
        if(mb != null && mb.currMes != null)
        {
            // The beforeCloseRoot flag selects whether the root is disabled here, before opening,
            // or in EnterEnd after the transition.
            if(mb.currMes.beforeCloseRoot)
            {
                RootDisable(mb.currMes.rootDisable,mb.currMes.rootDisableDoing);
            }
        }

        X_Singleton<X_UIManager>.Instance.OpenUI(mb.currMes.CurrName,
            mb.currMes.anchorType,
            mb.currMes.hierarchyType,
            moveType,
            (ui)=>{
            // If the window fails to load, the chain stops here and the previous window is not
            // closed.
            if(ui != null)
            {
                ui.mCommand = mb;

                if(mb.currMes.resetInit == true)
                {
                    // Init is delayed by initWait on its own timer and does not hold up the open
                    // sequence below.
                    DombInit(mb.currMes.initWait,()=>{
                        ui.Init();
                    });
                }

                float startWait = 0;
                if(em != null)
                {
                    startWait = em.OpenLaterTime;
                }
                // The transition continues only after the window's delayed-open callback, which
                // waits em.OpenLaterTime, or 0 when em is null.
                ui.OpenUILater(startWait,()=>{

                    if(em != null)
                    {
                        em.openLaterAct?.Invoke();
                    }
                    
                    ExecuteX1(enter,ma == null ? null : ma.currMes,mb.currMes,em,moveType,ui);
                });
            }
        });
    }

    private async void DombInit(float t,System.Action action)
    {
        await new WaitForSeconds(t);
        action();
    }

    private void ExecuteX1(bool enter,X_Message ma,X_Message mb,X_UIEnterMes em,X_UIMoveType moveType,X_UIBase uibase)
    {
        // The slide time defaults to 0.3 s, a positive openMoveTime replaces it, and a positive
        // closeMoveTime on the outgoing window replaces both. For example, an open time of 0.5 and
        // a close time of 0.2 give 0.2.
        float ti = 0.3f;
        if(mb != null && mb.openMoveTime > 0)
        {
            ti = mb.openMoveTime;
        }
        if(ma != null && ma.closeMoveTime > 0)
        {
            ti = ma.closeMoveTime;
        }

        if(moveType != X_UIMoveType.Default)
        {
            X_SingletonMonoBehaviour<X_WindowManager>.Instance.MoveWindow(()=>{
                EnterEnd(ma,mb,em);
                }, ()=>{
                // Resets the window to its resting position before its post-slide step runs.
                uibase.transform.localPosition = Vector2.zero;
                UIDidmb(mb);
                }, 
                !enter,ti);
        }
        else
        {
            // With no slide, the outgoing window's BeforeCloseUI runs only if its message asks for
            // it, and the transition ends at once.
            if(ma != null && ma.beforeClose)
            {
                X_UIBase uia = X_Singleton<X_UIManager>.Instance.GetUI(ma.CurrName);
                if(uia != null)
                {
                    uia.BeforeCloseUI();
                }
            }

            EnterEnd(ma,mb,em);
        }
    }

    //UI进入动画结束后的动作
    private void UIDidmb(X_Message mb)
    {
        X_UIBase ui = X_Singleton<X_UIManager>.Instance.GetUI(mb.CurrName);
        if(ui != null)
        {
            ui.MoveUILater();
        }
    }

    //C进入移动动画结束或直接进入时调用 
    private void EnterEnd(X_Message ma,X_Message mb,X_UIEnterMes em)
    {
        if(ma != null)
        {
            // An em with BEnabled false overrides how the old window closes, using em.BDel instead
            // of the message's own closeDel.
            if(em != null && !em.BEnabled)
            {
                X_Singleton<X_UIManager>.Instance.CloseUI(ma.CurrName,em.BDel);
            }
            else
            {
                X_Singleton<X_UIManager>.Instance.CloseUI(ma.CurrName,ma.closeDel);
            }
        }
        // Both calls pass the incoming window's name as the only list entry, so they act on the
        // other windows in its layer.
        if(em != null && em.OtherDel)
        {
            X_WindowManager.SetAllChildTransBy(
                mb.hierarchyType,
                false,
                true,
                new System.Collections.Generic.List<string>()
                        {
                        mb.CurrName
                        });
        }
        if(!mb.otherEnabled)
        {
            X_WindowManager.SetAllChildTransBy(
                mb.hierarchyType,
                mb.otherEnabled,
                false,
                new System.Collections.Generic.List<string>()
                        {
                        mb.CurrName
                        });
        }
        // Completes the beforeCloseRoot choice made in ExecuteX0.
        if(!mb.beforeCloseRoot)
        {
            RootDisable(mb.rootDisable,mb.rootDisableDoing);
        }
    }

    private void RootDisable(bool rootDisable,bool rootDisabledoing = true)
    {
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetRootDisable(rootDisable,rootDisabledoing);
    }

    //获取相反的移动方式
    private X_UIMoveType GetInverse(X_UIMoveType moveType)
    {
        // Left and Right swap, and Top and Bottom swap; Default maps to Default.
        X_UIMoveType x = X_UIMoveType.Default;
        switch (moveType)
        {
            case X_UIMoveType.Left:
                x = X_UIMoveType.Right;
            break;
            case X_UIMoveType.Right:
                x = X_UIMoveType.Left;
            break;
            case X_UIMoveType.Top:
                x = X_UIMoveType.Bottom;
            break;
            case X_UIMoveType.Bottom:
                x = X_UIMoveType.Top;
            break;
        }
        return x;
    }

    private bool GetFB(bool enter,X_UIMoveType moveType)
    {
        // Returns enter unchanged for Left, Bottom and Default, and flipped for Right and Top. For
        // example, enter true with Right gives false.
        bool fb = enter;
        switch (moveType)
        {
            case X_UIMoveType.Right:
            fb = !fb;
            break;
            case X_UIMoveType.Top:
            fb = !fb;
            break;
        }
        return fb;
    }
}
