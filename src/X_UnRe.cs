/*
 * One back-key entry: Add registers it with UndoMgr and can replace its action, and Remove runs
 * that action before unregistering the entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class X_UnRe
{
    public X_UnRe()
    {
    }

    public X_UnRe( Action _action)
    {
        if (_action != null)
            action = _action;
    }

    public long id = RectTool.GetTimeStamp(false);
	
    public int layer;
    Action action;
    List<X_UnRe> unRes = new List<X_UnRe>();
    public void Add(Action _action = null)
    {
        if (_action != null)
            action = _action;
        X_SingletonMonoBehaviour<UndoMgr>.Instance.Add(this);
    }
    public void Remove()
    {
        action?.Invoke();
        X_SingletonMonoBehaviour<UndoMgr>.Instance.Remove(this);
    }

	//图层增加一层
    public void AddChild(X_UnRe x_UnRe)
    {
        // Children get the parent's layer plus one and are kept only in this entry's list, not
        // registered with UndoMgr.
        x_UnRe.layer = layer + 1;
        unRes.Add(x_UnRe);
    }

    public void RemoveChild(X_UnRe x_UnRe)
    {
        unRes.Remove(x_UnRe);
    }
}
