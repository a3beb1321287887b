/*
 * Queues coroutine tasks by integer series and runs them on this component, and clears the texture
 * cache when the platform reports low memory. Every task is stored once in iesDic under a
 * caller-chosen id, and both queue kinds share these ids. AddIE queues ids in ieDic, which AutoIEs
 * drains one task at a time. AddIEX queues ids in ieXDic, from which AutoIEXs takes chunks of up
 * to IEXState.Count ids. A runner starts on the first add for a series, keeps polling every frame,
 * and is halted by StopIE or StopIEX.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/******************************************/
/***			//时间/次序			   ***/
/***		   加入事件管理器				***/
/***		TaskMgr.Instance.AddIEX		***/
/******************************************/

public class TaskMgr : X_SingletonMonoBehaviour<TaskMgr>
{
    //叠加任务
    #region 1 协程任务[按序列逐个执行]
    /******************************************/
    /***			   协程任务					***/
    /***		  	   按序列排队				***/
    /******************************************/
    Dictionary<int, List<long>> ieDic = new Dictionary<int, List<long>>();
    Dictionary<int, bool> ieDicOc = new Dictionary<int, bool>();//序列是否执行进行
    Dictionary<int, List<long>> ieXDic = new Dictionary<int, List<long>>();
    Dictionary<int, IEXState> ieXDicS = new Dictionary<int, IEXState>();
    private Dictionary<int, List<long>> ieXDic_b = new Dictionary<int, List<long>>();
    /// <summary>
    /// Running batch runner for each series.
    /// </summary>
    private Dictionary<int, Coroutine> ieXRun = new Dictionary<int, Coroutine>();
    /// <summary>
    /// Running sequential runner for each series.
    /// </summary>
    private Dictionary<int, Coroutine> ieRun = new Dictionary<int, Coroutine>();
    private void Start()
    {
    }

    private void OnEnable()
    {
        Application.lowMemory += OnClearCache;
    }

    private void OnDisable()
    {
        Application.lowMemory -= OnClearCache;
    }

    void OnClearCache()
    {
        ResourceMgr.DicTexs.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// This stops only the runner coroutine. The series queue stays in ieDic and may still hold the
    /// id being run, and a task coroutine the runner already started keeps running. Clearing the
    /// flag lets the next AddIE start a fresh runner.
    /// </summary>
    public void StopIE(int series)
    {
        if (ieDicOc.ContainsKey(series) && ieDicOc[series])
        {
            if (ieRun.ContainsKey(series) && ieRun[series] != null)
                StopCoroutine(ieRun[series]);
            ieDicOc[series] = false;
        }
    }
    /// <summary>
    /// Pending ids stay in ieXDic. The next AddIEX starts a new runner, which replaces the
    /// unfinished ids of the interrupted chunk in ieXDic_b with a fresh chunk.
    /// </summary>
    public void StopIEX(int series)
    {
        if (ieXDicS.ContainsKey(series) && ieXDicS[series].Oc)
        {
            if (ieXRun.ContainsKey(series) && ieXRun[series] != null)
                StopCoroutine(ieXRun[series]);
            ieXDicS[series].Oc = false;
        }
    }

    /// <summary>
    /// This id is a new value from UTool.NewId, separate from the dictionary key. Runners compare
    /// it to notice that a forced add replaced the entry under the same key.
    /// </summary>
    public class IEX//任务
    {
        public long id = -1;
        public bool ieed;
        public IEnumerator ie;
        IEnumerator _ie;
        public IEX(IEnumerator __ie)
        {
            _ie = __ie;
            id = UTool.NewId;
        }
        IEnumerator DoIE()
        {
            if (_ie != null)
                yield return _ie;
            ieed = true;
        }
        /// <summary>
        /// Each call builds a new wrapper and stores it in ie, the instance that runners start and
        /// RemoveIE stops. ieed turns true only after _ie has run to its end.
        /// </summary>
        public void Do()
        {
            ie = DoIE();
        }
    }
    public class IEXState//一组ie状态
    {
        public bool Oc;
        public int Count = 16;
        public IEXState()
        {
            Oc = true;
        }
        public IEXState(bool b)
        {
            Oc = b;
        }
        public IEXState(int count, bool b = true)
        {
            Count = count;
            Oc = b;
        }
    }
    Dictionary<long, IEX> _iesDic;
    Dictionary<long, IEX> iesDic
    {
        get
        {
            if (_iesDic == null)
            {
                _iesDic = new Dictionary<long, IEX>();
            }
            return _iesDic;
        }
        set { _iesDic = value; }
    }
    /// <summary>
    /// Returns false for a negative id, or for an id already stored when isForce is false. With
    /// isForce, the existing entry is stopped and dropped before the new one is stored.
    /// </summary>
    bool AddIE(long id, IEnumerator ie, bool isForce)
    {
        if (id < 0 || (iesDic.ContainsKey(id) && !isForce))
            return false;
        if (iesDic.ContainsKey(id))
        {
            RemoveIE(id);
        }
        iesDic.Add(id, new IEX(ie));
        return true;
    }
    public bool RemoveIE(long id)
    {
        if (id < 0 || !iesDic.ContainsKey(id))
            return false;
        // ie stays null until a runner calls Do, so a task still waiting in a queue is simply
        // dropped. Its id stays queued, and the runner skips it when it reaches the head.
        if (iesDic[id].ie != null)
            StopCoroutine(iesDic[id].ie);
        iesDic.Remove(id);
        return true;
    }

    IEnumerator AutoIEs(int sid)
    {
        if (ieDic.ContainsKey(sid))//序列不为空
        {
            if (ieDicOc.ContainsKey(sid))
                ieDicOc[sid] = true;
            else
                ieDicOc.Add(sid, true);
            // The loop never exits, so the runner polls each frame even with an empty queue.
            // ieDicOc stays true, which keeps AddIE from starting a second runner for the series.
            while (true)
            {
                if (ieDic[sid].Count > 0)
                {
                    long id = ieDic[sid][0];
                    if (iesDic.ContainsKey(id))
                    {
                        long _id = iesDic[id].id;
                        iesDic[id].Do();
                        StartCoroutine(iesDic[id].ie);
                        // The wait ends when the task finishes, is removed, or is replaced.
                        // Example: while id 5 runs, a forced AddIE(5, b) stops it and queues 5
                        // again as [5, 5]. The loop exits, b is unfinished so it is kept, the head
                        // is dropped, and b runs next.
                        while (iesDic.ContainsKey(id) && iesDic[id].id == _id && !iesDic[id].ieed)//没有运行完成，等待完成
                        {
                            yield return null;
                        }
                        yield return null;
                        if (iesDic.ContainsKey(id) && iesDic[id].ieed)
                        {
                            RemoveIE(id);
                        }
                    }
                    ieDic[sid].RemoveAt(0);
                }
                yield return null;
            }
        }
        if (ieDicOc.ContainsKey(sid))
            ieDicOc[sid] = false;
        else
            ieDicOc.Add(sid, false);
        StopCoroutine(AutoIEs(sid));
    }

    /// <summary>
    /// series defaults to 0 and isForce to true, so by default a repeated id replaces the stored
    /// task and is queued again. The handle kept in ieRun is what StopIE stops.
    /// </summary>
    public void AddIE(long id, IEnumerator ie, int series = 0, bool isForce = true)
    {
        if (AddIE(id, ie, isForce))
        {
            if (ieDic.ContainsKey(series))
            {
                ieDic[series].Add(id);
            }
            else
            {
                ieDic.Add(series, new List<long>() { id });
            }
            if (ieDicOc.ContainsKey(series))
            {
                if (!ieDicOc[series])
                {
                    ieRun[series] = StartCoroutine(AutoIEs(series));
                }
            }
            else
            {
                ieDicOc.Add(series, true);
                ieRun[series] = StartCoroutine(AutoIEs(series));
            }
        }
    }
    #endregion
    #region 2 协程任务[每批默认16个，超过排队]
    IEnumerator AutoIEXs(int sid)
    {
        if (ieXDic.ContainsKey(sid))//序列不为空
        {
            if (ieXDicS.ContainsKey(sid))
                ieXDicS[sid].Oc = true;
            else
                ieXDicS.Add(sid, new IEXState());
            int allCount = 0;
            while (true)
            {
                if (ieXDic[sid].Count > 0 && allCount <= 0)//如果有任务等待执行
                {
                    //获取当前可执行的任务Id
                    if (ieXDic[sid].Count > ieXDicS[sid].Count)
                    {
                        if (ieXDic_b.ContainsKey(sid))
                            ieXDic_b[sid] = ieXDic[sid].GetRange(0, ieXDicS[sid].Count);
                        else
                            ieXDic_b.Add(sid, ieXDic[sid].GetRange(0, ieXDicS[sid].Count));
                        ieXDic[sid].RemoveRange(0, ieXDicS[sid].Count);
                    }
                    else
                    {
                        if (ieXDic_b.ContainsKey(sid))
                            ieXDic_b[sid] = new List<long>(ieXDic[sid]);
                        else
                            ieXDic_b.Add(sid, new List<long>(ieXDic[sid]));
                        ieXDic[sid].Clear();
                    }

                    allCount = ieXDic_b[sid].Count;
                    // Tasks in a chunk still run one after another, each awaited as in AutoIEs.
                    // allCount reaches 0 only after the whole chunk has run, and only then can the
                    // next chunk be taken.
                    for (int i = 0; i < ieXDic_b[sid].Count; i++)
                    {
                        long id = ieXDic_b[sid][i];
                        if (iesDic.ContainsKey(id))
                        {
                            long _id = iesDic[id].id;
                            iesDic[id].Do();
                            StartCoroutine(iesDic[id].ie);
                            while (iesDic.ContainsKey(id) && iesDic[id].id == _id && !iesDic[id].ieed)
                            {
                                yield return null;
                            }
                            yield return null;
                            if (iesDic.ContainsKey(id) && iesDic[id].ieed)
                            {
                                RemoveIE(id);
                            }
                        }
                        allCount--;
                        yield return null;
                    }
                }
                yield return null;
            }
        }
        if (ieXDicS.ContainsKey(sid))
            ieXDicS[sid].Oc = false;
        else
            ieXDicS.Add(sid, new IEXState(false));
        StopCoroutine(AutoIEXs(sid));
    }

    public void AddIEX(long id, IEnumerator ie, int series = 0, bool isForce = true)
    {
        bool add = AddIE(id, ie, isForce);
        if (add)
        {
            if (ieXDic.ContainsKey(series))
            {
                ieXDic[series].Add(id);
            }
            else
            {
                ieXDic.Add(series, new List<long>() { id });
            }

            if (ieXDicS.ContainsKey(series))
            {
                if (!ieXDicS[series].Oc)
                    ieXRun[series] = StartCoroutine(AutoIEXs(series));
            }
            else
            {
                ieXDicS.Add(series, new IEXState(true));
                ieXRun[series] = StartCoroutine(AutoIEXs(series));
            }
        }
        Debug.Log(id + " 加入多次任务管理器：" + add + "   总任务数：" + iesDic.Count);
    }
    /// <summary>
    /// 改变一个序列的协程数量[默认16个]
    /// </summary>
    /// <param name="series"></param>
    /// <param name="count"></param>
    public void ChangeIEXCount(int series, int count)
    {
        // Only a series that already has state is changed, so this takes effect only after the
        // first AddIEX for that series. With a count of 0, every chunk is empty and pending ids
        // never run. A negative count makes GetRange throw.
        if (ieXDicS.ContainsKey(series))
        {
            ieXDicS[series].Count = count;
        }
    }

    #endregion
    #region 4 适用一般情况下动画时间
    public void StartIEX(IEnumerator ie, Action action)
    {
        StartCoroutine(DoIEX(ie, action));
    }
    /// <summary>
    /// Waits for ie as a nested coroutine and then 0.01 seconds before invoking action. With a null
    /// ie nothing yields, so action runs during the StartIEX call itself.
    /// </summary>
    IEnumerator DoIEX(IEnumerator ie, Action action)
    {
        if (ie != null)
        {
            yield return StartCoroutine(ie);
            yield return new WaitForSeconds(0.01f);
        }
        action?.Invoke();
        StopCoroutine(DoIEX(ie, action));
    }
    #endregion
}
