/*
 * Drives the DIY room screen. On Start it collects every preset sample room of every house from
 * X_SqlMgr, groups them into four tabs by sample_room_cid, and records which rooms have no local
 * source file yet. The tab chosen through OnType is shown in osa. The user's own rooms are read on
 * each enable and on pull-to-refresh, and are sent to myosa through AssignSys messages. OnDownload
 * gives the pending list to DownLoadMgr or stops it; DownLoadMgr's start and end events, filtered
 * by the Ids key, shrink preDownloadList and report progress through the callback set with
 * SetCheckDownloadsAct. EnterDesign opens PT_Diy3d for a chosen room.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.TheFallenGames.OSA.Util.PullToRefresh;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PT_Diy : X_UIBase
{
    public const string UIName = "pt_diy";

    public OSA_Scroll_Simple osa;
    /// <summary>
    /// Shows the user's own rooms; its scroll is reached through the AssignSys key built from
    /// getNameId.
    /// </summary>
    public OSA_Scroll_Simple myosa;
    /// <summary>
    /// preList holds every preset room of every house; preDownloadList holds the ones whose source
    /// file is absent, and shrinks as downloads finish.
    /// </summary>
    List<model_sample_room> myList;
    List<model_sample_room> preList;
    List<model_sample_room> preDownloadList;
    /// <summary>
    /// Maps a tab index to its rooms: cid 350 goes to tab 0, 3 to tab 1, 338 to tab 2, and any
    /// other cid to tab 3.
    /// </summary>
    Dictionary<int, List<model_sample_room>> preDic;

    /// <summary>
    /// Key given to DownLoadMgr and compared with each event's argument, so this screen reacts only
    /// to its own download batch.
    /// </summary>
    const string ids = "PT_Diy";
    public string Ids
    {
        get
        {
            return ids;
        }
    }

    protected override void Start()
    {
        base.Start();
        OnLoad();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Added on every enable and removed in OnDisable, so the listeners do not stack up across
        // show and hide.
        X_SingletonMonoBehaviour<DownLoadMgr>.Instance.OnDownloadStart_S.AddListener(CheckDownloads);
        X_SingletonMonoBehaviour<DownLoadMgr>.Instance.OnDownloadEnd_S.AddListener(DownloadObj);

        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetRootMenu(1, true);
        LoadMy();

        // OnDisable clears every OnRefresh listener, so this one has to be re-added on each
        // enable.
        osa.GetComponent<PullToRefreshBehaviour>().OnRefresh.AddListener(LoadMy);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        X_SingletonMonoBehaviour<DownLoadMgr>.Instance.OnDownloadStart_S.RemoveListener(CheckDownloads);
        X_SingletonMonoBehaviour<DownLoadMgr>.Instance.OnDownloadEnd_S.RemoveListener(DownloadObj);

        osa.GetComponent<PullToRefreshBehaviour>().OnRefresh.RemoveAllListeners();
    }

    public void LoadMy()
    {
        myList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomMyDB();
        // The receiver gets true when the user has no rooms of their own.
        AssignSys.Invoke<bool>("UI_Diy_MyOsa_", myList.Count == 0, AssignSys.ACDT.Wait, 3);
        // The rooms are converted to List<object> by RectTool before they are sent to myosa's
        // scroll.
        AssignSys.Invoke<List<object>, int>("OSA_Scroll_Simple_" + myosa.getNameId, RectTool.RectObj(myList), 1, AssignSys.ACDT.Wait, 3);
    }

    void OnLoad()
    {
        var houses = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetHousePreset();
        preList = new List<model_sample_room>();
        for (int i = 0; i < houses.Count; i++)
        {
            // A house with no rooms adds nothing.
            var a = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomPresetByHouseId(houses[i].house_id, true);
            if (a.Count > 0)
            {
                preList.AddRange(a);
            }
        }
        preDownloadList = new List<model_sample_room>();
        preDic = new Dictionary<int, List<model_sample_room>>();

        foreach (var n in preList)
        {
            int type = 3;
            switch (n.sample_room_cid)
            {
                case 3:
                    type = 1;
                    break;
                case 338:
                    type = 2;
                    break;
                case 350:
                    type = 0;
                    break;
        
                default:
                    type = 3;
                    break;
            }

            // The first room of a tab creates that tab's list.
            if (preDic.ContainsKey(type))
            {
                preDic[type].Add(n);
            }
            else
            {
                preDic.Add(type, new List<model_sample_room>() { n });
            }

            // A room whose file is not on disk is queued for the download batch.
            if (!CheckDownload(n))
            {
                preDownloadList.Add(n);
            }
        }

        // Tab 0 is filled at start only when some room has cid 350.
        if (preDic.ContainsKey(0))
        {
            osa.Init(preDic[0], 2);
        }
        // Reports the starting progress, with no room name yet.
        CheckDownloads(Ids);
    }

    /// <summary>
    /// Shows the rooms of tab i; a tab with no rooms shows an empty list.
    /// </summary>
    public void OnType(int i, bool b)
    {
        // Toggle-off events are ignored, so only the newly selected tab redraws. For example,
        // OnType(2, true) shows the rooms with cid 338.
        if (b)
        {
            List<model_sample_room> rooms;
            if (!preDic.TryGetValue(i, out rooms))
            {
                rooms = new List<model_sample_room>();
            }
            osa.Init(rooms, 2);
        }
    }

    public void OnDownload(bool _downloading)
    {
        downloading = _downloading;
        // Progress is reported before the batch is started or stopped under Ids.
        CheckDownloads(Ids);
        if (downloading)
        {
            X_SingletonMonoBehaviour<DownLoadMgr>.Instance.AddDownLoad_sample_Rooms(Ids, preDownloadList);
        }
        else
        {
            X_SingletonMonoBehaviour<DownLoadMgr>.Instance.StopDownLoad_sample_Rooms(Ids);
        }
    }

    /// <summary>
    /// Receives the pending count, the name of the room last reported as started, and the
    /// "done/total" text.
    /// </summary>
    Action<int, string, string> CheckDownloadsAct;
    public void SetCheckDownloadsAct(Action<int, string, string> _CheckDownloadsAct)
    {
        CheckDownloadsAct = _CheckDownloadsAct;
    }

    /// <summary>
    /// Keeps the last name passed by a download-start event; calls made without a name reuse it.
    /// </summary>
    string downloadingName = "";
    void CheckDownloads(string _ids = null, string n = null)
    {
        // Events for other batches, and calls with a null key, are ignored.
        if (Ids != _ids)
        {
            return;
        }

        // For example, with 10 presets and 4 still pending this gives "6/10".
        string dpDesc = (preList.Count - preDownloadList.Count) + "/" + preList.Count;

        if (n != null)
        {
            downloadingName = n;
        }

        CheckDownloadsAct?.Invoke(preDownloadList.Count, downloadingName, dpDesc);
    }
    bool downloading;
    public void DownloadObj(string _ids, int sample_room_id = -1)
    {
        if (Ids != _ids)
        {
            return;
        }
        // The default of -1 means no room is identified, so nothing changes.
        if (sample_room_id < 0)
        {
            return;
        }         

        // Only the first matching entry is removed. An id that is not in the list leaves it
        // unchanged, but progress is still reported.
        if (preDownloadList.Find(a => a.sample_room_id == sample_room_id) != null)
        {
            preDownloadList.Remove(preDownloadList.Find(a => a.sample_room_id == sample_room_id));
        }            

        CheckDownloads(Ids);
    }

    /// <summary>
    /// A room counts as downloaded when its source file exists where HttPItemX.LoadSampleroomModel
    /// saves it: the scene directory of its sample_id.
    /// </summary>
    bool CheckDownload(model_sample_room model_Sample_Room)
    {
        model_sample_room j = model_Sample_Room;
        // The sample record supplies the sample_id that names the scene directory.
        model_sample k = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleById_S(j.sample_id);

        // The file name comes from the room's source URL and is appended directly to the directory
        // path.
        string str = UTool.GetFileNamePrefix(X_SqlMgr.GetSourceUrl(j));

        int sea_id = k.sample_id;
        if (File.Exists(UTool.GetDirectory(UTool.Directory_Scene, sea_id.ToString()) + str))
        {
            return true;
        }
        else
        {
            return false;
        }


    }

    public void EnterDesign(model_sample_room msr, model_sample ms)
    {
        // The null-conditional keeps this log from throwing before the null check below.
        Debug.Log("sample room id..." + msr?.sample_room_id + "  sample id..." + msr?.sample_id);
        // A null room, or a room without a valid source URL, shows the same message box and opens
        // nothing.
        if (msr == null)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有此样板间资源"));
            return;
        }

        if (!X_SqlMgr.GetSourceUrl(msr).IsValid())
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有此样板间资源"));
            return;
        }

        // Sends the sample and the room to PT_Diy3d, closes the root first, and switches to
        // landscape.
        new X_UIDo().Message(PT_Diy3d.UIName, new MsgBody_Sample(ms, msr)).
            UISet(false, false, true, false, false).
            UISetBeforeCloseRoot().
            UISetScreenOri(ScreenOrientation.LandscapeLeft).
            UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default).
            UIEnter(true).Del();
    }

}
