/*
 * Keeps a static registry of TaskObj components keyed by an integer, used to tell whether an
 * object with a given objId is registered under that key. Each TaskObj registers itself under its
 * own objId when constructed and removes itself in Close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 任务管理器（Obj）
/// </summary>
public class TaskManager_Obj
{
	///列表使用目的
    public static List<int> ListInt = new List<int>();
    public static List<string> ListString = new List<string>();
    public static List<float> ListFloat = new List<float>();
    public static List<object> ListObject = new List<object>();


	///以ID为主导的任务字典[通过ID查询所有任务]
	///目的：阻止重复操作
    public static Dictionary<int, List<TaskObj>> DicII = new Dictionary<int, List<TaskObj>>();
    /// <summary>
    /// 增加TaskObj [并且检查 是否添加，返回true则通过]
    /// </summary>
    public static bool Add_DicII(int i, TaskObj taskObj)
	{
        // Returns false only when this same TaskObj is already listed under the key, so an object
        // is never listed twice under one key.
        if (DicII.ContainsKey(i))
        {
            if (DicII[i].Contains(taskObj))
                return false;
            DicII[i].Add(taskObj);
        }
        else
        {
            DicII.Add(i, new List<TaskObj>() { taskObj });
        }
        return true;
    }
    public static bool Check_DicII(int i, int id)
    {
        // Find yields the first TaskObj with a matching objId, or null. Unity's bool conversion of
        // that result is true only for a non-null object that has not been destroyed.
        if (DicII.ContainsKey(i) && DicII[i].Find((a) => a.objId == id))
        {
            return true;
        }
        return false;
    }
	/// <summary>
    /// 移除TaskObj
    /// </summary>
    public static void Remove_DicII(int i, TaskObj taskObj)
	{
        // Does nothing for an unknown key or object. A list emptied here stays in DicII under its
        // key.
        if (DicII.ContainsKey(i) && DicII[i].Contains(taskObj))
        {
            DicII[i].Remove(taskObj);
        }
    }
}

/// <summary>
/// 任务类
/// 运行时间 : objRunTime
/// 当前时间 : Time.time
/// 开始时间 : objStartTime
/// 
/// </summary>
public class TaskObj:MonoBehaviour
{
    public int objId = int.MinValue;
    public int objInt = int.MinValue;
    public float objStartTime;
    public float objRunTime;
    public float objFloat = float.MinValue;
    public string objString = "";

    public TaskObj(int id,int _objInt, float _objRunTime)
    {
        objId = id;
        objInt = _objInt;
        objRunTime = _objRunTime;

        objStartTime = Time.time;
        TaskManager_Obj.Add_DicII(objId, this);
    }

    public void Close()
    {
        TaskManager_Obj.Remove_DicII(objId, this);
        StopCoroutine(CheckIE());
    }
    IEnumerator CheckIE()
    {
        yield return new WaitForSeconds(objRunTime);
        TaskManager_Obj.Remove_DicII(objId, this);
        StopCoroutine(CheckIE());
    }
}
