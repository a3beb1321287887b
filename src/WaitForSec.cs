/*
 * Repeating timers keyed by id. Add creates a GameObject carrying a WaitForSec_ that invokes an
 * action every given number of seconds. The static Pause, Start and Remove then toggle or destroy
 * that object by id. Pausing works by deactivating the object, which stops its FixedUpdate. The
 * registry is static, so ids from every caller share one dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 时间循环类
/// </summary>
public class WaitForSec : X_SingletonMonoBehaviour<WaitForSec>
{
    //子存储所有的对象
    private static Dictionary<long, GameObject> _dic;
    public static Dictionary<long, GameObject> dic
    {
        get
        {
            if (_dic == null)
                _dic = new Dictionary<long, GameObject>();
            return _dic;
        }
        set
        {
            _dic = value;
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// int参数回传
    /// </summary>
    /// <param name="id"></param>
    /// <param name="f"></param>
    /// <param name="unityAction"></param>
    public static void Add(long id, float f, UnityAction unityAction)
    {
        GameObject go = new GameObject("WaitForSec_");
        go.AddComponent<WaitForSec_>().Doing(id, f, unityAction);
        // A duplicate id makes Dictionary.Add throw ArgumentException.
        dic.Add(id, go);
    }
    /// <summary>
    /// 挂起
    /// </summary>
    /// <param name="id"></param>
    public static void Pause(long id)
    {
        // Unknown ids are ignored here and in Start and Remove.
        if (dic.ContainsKey(id))
        {
            dic[id].SetActive(false);
        }
    }
    /// <summary>
    /// 启动
    /// </summary>
    /// <param name="id"></param>
    public static void Start(long id)
    {
        if (dic.ContainsKey(id))
        {
            dic[id].SetActive(true);
        }
    }
    /// <summary>
    /// 移除
    /// </summary>
    /// <param name="id"></param>
    public static void Remove(long id)
    {
        if (dic.ContainsKey(id))
        {
            Destroy(dic[id]);
            dic.Remove(id);//移除字典
        }
    }
    /// <summary>
    /// 移除所有
    /// </summary>
    public static void Clear()
    {
        // Keys are copied first because the dictionary cannot change while it is being enumerated.
        foreach (long key in new List<long>(dic.Keys))
        {
            Destroy(dic[key]);
            dic.Remove(key);//移除字典         
        }
    }

}
public class WaitForSec_ : MonoBehaviour
{
    public long id;
    public UnityEngine.Events.UnityAction OnTimeAct;
    private float f;//原始
    private float ft;
    private float fc;//累计
    private float fb = 0.00099f;//时间阈值

    void Start()
    {

    }

    public void Doing(long _id, float _fb, UnityEngine.Events.UnityAction unityAction)
    {
        OnTimeAct = unityAction;

        // The small subtraction lets an elapsed time exactly equal to the interval pass the strict
        // > test below.
        fb = _fb - 0.00001f;
        id = _id;
        f = Time.time;
    }
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.time advances in fixed-timestep steps. An interval of 0.004
        // with a 0.02 step therefore fires once per step, not five times.
        ft = Time.time;
        fc = ft - f;
        if (fc > fb)
        {
            // The start time resets to now rather than advancing by the interval, so lateness is
            // not made up; after a long pause the first step fires at once.
            f = ft;
            OnTimeAct?.Invoke();
        }
    }
}
