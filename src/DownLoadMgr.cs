/*
 * Runs two separate download queues, one for goods and one for sample rooms, with batches grouped
 * under a string key. Adding a batch stores it under its key, appends the key to an order list,
 * and starts that queue's coroutine if it is not already running. The coroutine takes the first
 * key and downloads its items one at a time through TaskMgr and HttPItemX. It waits frame by frame
 * for each load callback and raises start and end events for each item, and for goods also when a
 * key finishes. Stopping the key being downloaded only clears a flag, so its loop ends after the
 * current item; stopping any other key drops its queued batch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class DownLoadMgr : X_SingletonMonoBehaviour<DownLoadMgr>
{
    #region Delegate
    /// <summary>
    /// Carries the batch key and the id of the item that just finished; both per-item end events
    /// use it.
    /// </summary>
    public class UnityEventSI : UnityEvent<string, int> { }
    /// <summary>
    /// Raised by DownloadSample_room after each item with the batch key and its sample_room_id.
    /// </summary>
    public UnityEventSI OnDownloadEnd_S = new UnityEventSI();

    public class UnityEventSS : UnityEvent<string, string> { }
    /// <summary>
    /// Raised before each sample-room download with the batch key and the item's name.
    /// </summary>
    public UnityEventSS OnDownloadStart_S = new UnityEventSS();
    public class UnityEventS : UnityEvent<string> { }
    public UnityEventS OnDownloadEnd_Ss = new UnityEventS();


    /// <summary>
    /// Goods counterparts raised by DownloadGoods; the ids passed are goods_id values.
    /// </summary>
    public UnityEventSI OnDownloadEnd_G = new UnityEventSI();
    public UnityEventSS OnDownloadStart_G = new UnityEventSS();
    /// <summary>
    /// Raised once per goods key when its loop ends, whether its list emptied or it was stopped.
    /// </summary>
    public UnityEventS OnDownloadEnd_Gs = new UnityEventS();
    #endregion
    #region
    /// <summary>
    /// Pending items per key. An entry leaves only when the coroutine finishes that key, or when a
    /// stop call names a key that is not current.
    /// </summary>
    private Dictionary<string, List<model_sample_room>> sample_Rooms = new Dictionary<string, List<model_sample_room>>();
    private Dictionary<string, List<model_goods>> goods = new Dictionary<string, List<model_goods>>();

    /// <summary>
    /// Keys in arrival order. The coroutines always work on index 0, so each list must stay in step
    /// with its dictionary's keys.
    /// </summary>
    List<string> sample_Rooms_Ids = new List<string>();
    List<string> goods_Ids = new List<string>();
    /// <summary>
    /// downloadGoods is true while the goods coroutine runs, which keeps a second one from
    /// starting. downloadGing is cleared to end the current key early and is set back to true when
    /// each key finishes.
    /// </summary>
    bool downloadGoods = false;
    bool downloadGing = true;
    string currGIds = "";
    /// <summary>
    /// -1 whenever no goods item is in flight.
    /// </summary>
    int currDGId = -1;
    public int CurrDGId
    { get { return currDGId; } }
    public string CurrGIds
    { get { return currGIds; } }

    /// <summary>
    /// Stays true for the key being downloaded, because that key leaves goods_Ids only after its
    /// loop ends.
    /// </summary>
    public bool IsAdd(string ids)
    {
        return goods_Ids.Contains(ids);
    }
    /// <summary>
    /// Goods data is copied into a new list, so later changes to the caller's list do not touch the
    /// queue. If the key is already queued, its existing list is kept and the new data is dropped.
    /// Keys failing IsValid are ignored.
    /// </summary>
    public void AddDownLoad_goods(string ids, List<model_goods> data)
    {
        if (!ids.IsValid())
        {
            return;
        }
        List<model_goods> d = new List<model_goods>();
        d.AddRange(data);
        if (!goods.ContainsKey(ids))
        {
            goods.Add(ids, d);
            goods_Ids.Add(ids);
        }
        // A running queue whose current key was stopped but has not yet moved on resumes that key
        // when it is added again, because the flag is set back before the inner loop checks it
        // next.
        if (downloadGoods)
        {
            if (!downloadGing && currGIds == ids)
            {
                downloadGing = true;
            }
        }
        else
        {
            // No run active, so start one; it begins with whatever key is at index 0.
            StartCoroutine(DownloadGoods());
        }
    }
    /// <summary>
    /// For the current key only the flag is cleared: the item in flight still completes, and then
    /// the key and its remaining items are dropped. Any other key is removed at once.
    /// </summary>
    public void StopDownLoad_goods(string ids)
    {
        if (currGIds == ids)
        {
            downloadGing = false;
        }
        else
        {
            if (goods.ContainsKey(ids))
                goods.Remove(ids);
            if (goods_Ids.Contains(ids))
                goods_Ids.Remove(ids);
        }
    }
    /// <summary>
    /// Removes the first queued item with this goods_id; does nothing if the key or item is absent.
    /// </summary>
    public void Remove_goods(string ids, int gid)
    {
        if (goods.ContainsKey(ids) && goods[ids].Find(a => { return a.goods_id == gid; }) != null)
            goods[ids].Remove(goods[ids].Find(a => { return a.goods_id == gid; }));
    }

    /// <summary>
    /// Example: key "a" holds goods 1 and 2, and key "b" holds goods 3. Events run start(a,1),
    /// end(a,1), start(a,2), end(a,2), end(a), then the same for b, and then the running flag
    /// clears.
    /// </summary>
    System.Collections.IEnumerator DownloadGoods()
    {
        downloadGoods = true;
        downloadGing = true;
        while (goods.Count > 0)
        {
            currGIds = goods_Ids[0];
            while (goods[currGIds].Count > 0 && downloadGing)
            {
                #region
                bool isDone = false;
                model_goods target;
                // Always the head of the list, because each item is removed after its download.
                target = goods[currGIds][0];
                currDGId = target.goods_id;
                OnDownloadStart_G.Invoke(currGIds, target.name);
                // Each load gets a fresh task id. The callback's bool is ignored, so success and
                // failure both mark the item done and it is dequeued either way.
                TaskMgr.Instance.AddIE(UTool.NewId, HttPItemX.LoadGoodsModel(target, null, (b) =>
                {
                    isDone = true;
                }, null, null, true));
                // Polls once per frame; if the callback never fires, the whole goods queue waits
                // here.
                while (!isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                // The item is found again by id instead of removing index 0, since Remove_goods
                // may already have taken it out during the wait.
                if (goods[currGIds].Find(a => { return a.goods_id == currDGId; }) != null)
                    goods[currGIds].Remove(goods[currGIds].Find(a => { return a.goods_id == currDGId; }));
                OnDownloadEnd_G.Invoke(currGIds, currDGId);
                yield return new WaitForEndOfFrame();
                #endregion
                currDGId = -1;
            }
            #region down one
            // Reset so the next key downloads even if this one was stopped.
            downloadGing = true;
            goods.Remove(currGIds);
            goods_Ids.RemoveAt(0);
            // The finished key is kept for the event; listeners already see currGIds empty and the
            // key gone from goods_Ids.
            var lastIds = currGIds.ToString();
            currGIds = "";
            OnDownloadEnd_Gs.Invoke(lastIds);
            #endregion
        }
        // Cleared so the next AddDownLoad_goods starts a new coroutine.
        downloadGoods = false;
        StopCoroutine(DownloadGoods());
    }

    /// <summary>
    /// Sample-room counterparts of the goods state. CurrDSId is a public field and is -1 when
    /// nothing is in flight.
    /// </summary>
    bool downloadSample_room = false;
    bool downloadSing = true;
    string currSIds = "";
    public int CurrDSId = -1;
    /// <summary>
    /// Unlike goods, the caller's list is stored as is, so items are removed from that same list
    /// object as they download.
    /// </summary>
    public void AddDownLoad_sample_Rooms(string ids, List<model_sample_room> data)
    {
        if (!ids.IsValid())
        {
            return;
        }
        if (!sample_Rooms.ContainsKey(ids))
        {
            sample_Rooms.Add(ids, data);
            sample_Rooms_Ids.Add(ids);
        }
        if (downloadSample_room)
        {
            if (!downloadSing && currSIds == ids)
            {
                downloadSing = true;
            }
        }
        else
        {
            StartCoroutine(DownloadSample_room());
        }
    }
    public void StopDownLoad_sample_Rooms(string ids)
    {
        if (currSIds == ids)
        {
            downloadSing = false;
        }
        else
        {
            if (sample_Rooms.ContainsKey(ids))
                sample_Rooms.Remove(ids);
            if (sample_Rooms_Ids.Contains(ids))
                sample_Rooms_Ids.Remove(ids);
        }
    }
    public void Remove_sample_Room(string ids, int spid)
    {
        if (sample_Rooms.ContainsKey(ids) && sample_Rooms[ids].Find(a => { return a.sample_room_id == spid; }) != null)
            sample_Rooms[ids].Remove(sample_Rooms[ids].Find(a => { return a.sample_room_id == spid; }));
    }
    /// <summary>
    /// Same loop as DownloadGoods using sample_room_id, but no per-key end event is raised.
    /// </summary>
    System.Collections.IEnumerator DownloadSample_room()
    {
        downloadSample_room = true;
        downloadSing = true;
        while (sample_Rooms.Count > 0)
        {
            currSIds = sample_Rooms_Ids[0];
            while (sample_Rooms[currSIds].Count > 0 && downloadSing)
            {
                #region
                bool isDone = false;
                model_sample_room target;
                target = sample_Rooms[currSIds][0];
                CurrDSId = target.sample_room_id;
                OnDownloadStart_S.Invoke(currSIds, target.name);
                // Callback result is ignored, as for goods, so a failed load still counts as done.
                TaskMgr.Instance.AddIE(UTool.NewId, HttPItemX.LoadSampleroomModel(target, null, (b) =>
                {
                    isDone = true;
                }, null, null, true));
                while (!isDone)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (sample_Rooms[currSIds].Find(a => { return a.sample_room_id == CurrDSId; }) != null)
                    sample_Rooms[currSIds].Remove(sample_Rooms[currSIds].Find(a => { return a.sample_room_id == CurrDSId; }));
                OnDownloadEnd_S.Invoke(currSIds, CurrDSId);
                yield return new WaitForEndOfFrame();
                #endregion
                CurrDSId = -1;
            }
            #region down one
            downloadSing = true;
            sample_Rooms.Remove(currSIds);
            sample_Rooms_Ids.RemoveAt(0);
            currSIds = "";
            #endregion
        }
        downloadSample_room = false;
        StopCoroutine(DownloadSample_room());
    }
    #endregion
}
