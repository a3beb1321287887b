/*
 * Keeps a local SQLite copy of server tables up to date and loads asset bundles from the goods
 * common directory. UpdateData checks the network and creates the nine tables on a first run.
 * UpdateTables then posts each table's last-update time, GetTablesCallback parses the reply, and
 * WriteToSql upserts every table in one transaction before stamping the new time in
 * UserDataMgr.PlayerMemory. Progress goes to one Action<float> from 0 to 1, with -1 reported on
 * failure. A coroutine started in Start runs queued single-table writes one at a time, and
 * Initialize must run before LoadAssetBundle because it creates the bundle cache and reads the
 * manifest used for dependencies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class ResourceManager : X_SingletonMonoBehaviour<ResourceManager>
{
    /// <summary>
    /// Starts the queue runner for the lifetime of this component; writes queued through
    /// WriteTb(list) only run once it is going.
    /// </summary>
    private void Start()
    {
        StartCoroutine(WriteTbIEs());
    }

    /// <summary>
    /// Progress is reported through action: -1 when the device has no network, 0.05 after first-run
    /// table creation, then the values set by UpdateTables and GetTablesCallback. A
    /// lastUpdateVersionTime of 0 marks a first run or a company change made in
    /// UserMgr.LoginCallback, so the tables are created before any rows are requested.
    /// </summary>
    public void UpdateData(Action<float> action=null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("没有网络，连接网络重试！");
            action?.Invoke(-1);
            return;
        }
        
        if(UserDataMgr.PlayerMemory.lastUpdateVersionTime == 0)
        {
            InitSqlTables();
            action?.Invoke(0.05f);
        }
        
        GUIConsole.Instance.HandleLog("session table list   start ..."+DateTime.Now,"",LogType.Log);

        UpdateTables(action);
    }
    
    /// <summary>
    /// Because this method is async void, anything thrown after the first await never reaches the
    /// try in UpdateTables' lambda, so this method's own catch turns parse or write failures into
    /// -1. A non-200 code reports 0.88 then -1. Success steps through 0.76, 0.77, 0.78 and 0.8,
    /// then WriteToSql's 0.82 and 0.93, then 1.
    /// </summary>
    async void GetTablesCallback(object obj,Action<float> action)
    {
        action?.Invoke(0.76f);
        if (obj==null)
        {
           
            action?.Invoke(-1);
            return;
        }
        action?.Invoke(0.77f);
        await new WaitForSeconds(0.01f);
        GUIConsole.Instance.HandleLog("TablesCallback ..."+DateTime.Now,"",LogType.Log);
        try
        {
            
        
        // obj holds the raw reply JSON; its data part is deserialized a second time below into the
        // per-table row lists.
        var ack = JsonConvert.DeserializeObject<HTTPPacketAck<object>>(obj.ToString());
        if (ack.code != 200)
        {
            
            
            action?.Invoke(0.88f);
            await new WaitForSeconds(0.01f);
            action?.Invoke(-1);
            return;
        }

        action?.Invoke(0.78f);
        var dataList = JsonConvert.DeserializeObject<JHTablesList.AckData>(ack.data.ToString());
        
        action?.Invoke(0.8f);
        await new WaitForSeconds(0.01f);
        WriteToSql(dataList,action);
        
        action?.Invoke(1);
        }
        catch
        {
            action?.Invoke(-1);
        }

    }
    /// <summary>
    /// All nine tables share one connection and one transaction. If a WriteTb call rethrows after
    /// its rollback, Commit and Close are skipped and the exception reaches GetTablesCallback's
    /// catch. lastUpdateVersionTime only advances after a commit, so a failed write asks for the
    /// same range next time.
    /// </summary>
    public void WriteToSql(JHTablesList.AckData dataList,Action<float> action)
    {
        GUIConsole.Instance.HandleLog("write start..."+DateTime.Now,"",LogType.Log);
        SqliteOPBase sqlBase = new SqliteOPBase(true);
        action?.Invoke(0.82f);
        sqlBase._connection.BeginTransaction();
        WriteTb(sqlBase, dataList.category);
        WriteTb(sqlBase, dataList.goods);
        WriteTb(sqlBase, dataList.client_conf);
        WriteTb(sqlBase, dataList.house);
        WriteTb(sqlBase, dataList.house_room);
        WriteTb(sqlBase, dataList.sample_room_config);
        WriteTb(sqlBase, dataList.sample);
        WriteTb(sqlBase, dataList.sample_room);
        WriteTb(sqlBase, dataList.favorites);
        sqlBase._connection.Commit();
        sqlBase._connection.Close();
        action?.Invoke(0.93f);
        // A table with no new rows comes back null and counts 0; SqlJ keeps the local count.
        var sqlInfo = new X_SqlMgr.SqlJ(dataList.goods?.Count ?? 0, dataList.category?.Count ?? 0,
            dataList.sample?.Count ?? 0, dataList.sample_room?.Count ?? 0);
        var PlayerinfoInfo = UserDataMgr.PlayerMemory;
        // This timestamp becomes the time sent for tables on the next UpdateTables call.
        PlayerinfoInfo.lastUpdateVersionTime = RectTool.GetTimeStamp(false);
        PlayerinfoInfo.sql = JsonConvert.SerializeObject(sqlInfo);
        PlayerinfoInfo.IsFirstLoadSql = false;
        UserDataMgr.PlayerMemory = PlayerinfoInfo;
        GUIConsole.Instance.HandleLog("write end...  "+sqlBase._connection.DatabasePath+"    "+DateTime.Now,"",LogType.Log);


    }

    /// <summary>
    /// Queues a single-table write for the WriteTbIEs runner instead of writing now; the iterator
    /// keeps this same list reference, so changes made to the list before the write runs are
    /// written too.
    /// </summary>
    public void WriteTb<T>(List<T> list)
    {
        ws.Add(WriteTbIE(list));
    }

    List<IEnumerator> ws=new List<IEnumerator>();
    /// <summary>
    /// Runs queued writes in order: it waits for the front item to finish before removing it, then
    /// yields a frame, so only one queued write runs at a time.
    /// </summary>
    public IEnumerator WriteTbIEs()
    {
        while (true)
        {
            if (ws.Count > 0)
            {
                yield return StartCoroutine(ws[0]);
                ws.RemoveAt(0);
            }
            yield return null;
        }
    }
    /// <summary>
    /// Waits one frame, then runs WriteTbDo synchronously; its bool result is yielded only as a
    /// plain value, which Unity treats as a one-frame wait.
    /// </summary>
    public IEnumerator WriteTbIE<T>(List<T> list)
    {
        yield return null;
        yield return WriteTbDo(list);
    }
    
    /// <summary>
    /// If the transactional write throws (WriteTb has already rolled back), it retries on a new
    /// connection by creating the table and writing again without a transaction. Any error from
    /// that retry is dropped, and it returns true in every case, so the result says nothing about
    /// success.
    /// </summary>
    public bool WriteTbDo<T>(List<T> list)
    {
        var sqlBase = new SqliteOPBase(true);
        try
        {
            sqlBase._connection.BeginTransaction();
            WriteTb<T>(sqlBase, list);
            sqlBase._connection.Commit();
        }
        catch
        {
            try
            {
                sqlBase = new SqliteOPBase(true);
                sqlBase.CreatTable(list);
                WriteTb<T>(sqlBase, list);
            }
            catch
            {
            }
        }

        sqlBase._connection.Close();
        Debug.Log("WriteTb " + list.Count + "              " + DateTime.Now);
        return true;
    }

    /// <summary>
    /// Rows are upserted one by one into an existing transaction; the caller owns BeginTransaction,
    /// Commit and Close. A row that fails even after CreatTable rolls the transaction back and throws.
    /// </summary>
    public void WriteTb<T>(SqliteOPBase sqlite,List<T> list)
    {
        // Null or empty lists are skipped, which lets tables with no changed rows pass through
        // WriteToSql.
        if (list == null || list.Count == 0)
        {
            return;
        }
        try
        {
            foreach (var en in list)
            {
                sqlite._connection.InsertOrReplace(en);
            }
        }
        catch
        {
            try
            {
                
                // The first failure is treated as a missing table; after creating it the whole
                // list is written again, and rows stored before the failure are replaced by
                // InsertOrReplace.
                sqlite.CreatTable(list);
                foreach (var en in list)
                {
                    sqlite._connection.InsertOrReplace(en);
                }
            }
            catch
            {
                // A row that still fails undoes the caller's transaction and fails its write.
                sqlite._connection.Rollback();
                throw;
            }
           
        }
        Debug.Log("WriteTb " + list.Count + "              " + DateTime.Now);
    }

    /// <summary>
    /// Creates the nine tables without rows (each list argument is null) on one connection and
    /// closes it; it is called only when lastUpdateVersionTime is 0.
    /// </summary>
    private void InitSqlTables()
    {
        GUIConsole.Instance.HandleLog("create sql table  start time..." + DateTime.Now, "", LogType.Log);
        var sqlBase = new SqliteOPBase(true);
        sqlBase.CreatTable<model_category>(null);
        sqlBase.CreatTable<model_goods>(null);
        sqlBase.CreatTable<model_client_conf>(null);
        sqlBase.CreatTable<model_house>(null);
        sqlBase.CreatTable<model_sample_room>(null);
        sqlBase.CreatTable<model_sample>(null);
        sqlBase.CreatTable<model_favorites>(null);
        sqlBase.CreatTable<model_house_room>(null);
        sqlBase.CreatTable<model_sample_room_config>(null);
        sqlBase._connection.Close();
        GUIConsole.Instance.HandleLog("create sql table end..." + DateTime.Now, "", LogType.Log);
    }

    /// <summary>
    /// str[0] holds the reply JSON, so the list needs at least one element. On code 200 the
    /// category rows are written and lastCategoryTableVersion is stamped; other codes leave the
    /// stored version unchanged.
    /// </summary>
    private void GetCategoryTableCallback(List<object> str)
    {
        
        if (str[0] == null)
        {
            return;
        }
        
        var ack = JsonConvert.DeserializeObject<HTTPPacketAck<List<model_category>>>(str[0].ToString());
        if (ack.code == 200)
        {
            
            var playInfo = UserDataMgr.PlayerMemory;
            WriteTableToSql(ack.data);
            playInfo.lastCategoryTableVersion = RectTool.GetTimeStamp(false);
            UserDataMgr.PlayerMemory = playInfo;
            
        }
        
    }

    /// <summary>
    /// Same pattern as the category callback, for goods rows and lastGoodsTableVersion.
    /// </summary>
    private void GetGoodsTableCallback(List<object> str)
    {
        if (str[0] == null)
        {
            return;
        }

        var ack = JsonConvert.DeserializeObject<HTTPPacketAck<List<model_goods>>>(str[0].ToString());
        if (ack.code == 200)
        {
            var playInfo = UserDataMgr.PlayerMemory;
            WriteTableToSql(ack.data);
            playInfo.lastGoodsTableVersion = RectTool.GetTimeStamp(false);
            UserDataMgr.PlayerMemory = playInfo;
        }
    }

    /// <summary>
    /// Unlike WriteTb, each row is upserted on its own with no transaction and no table-creation
    /// retry, so a failure partway leaves the earlier rows stored.
    /// </summary>
    void WriteTableToSql<T>(List<T> list)
    {
        if (list == null||list.Count==0)
        {
            return;
        }
        SqliteOPBase sqlBase = new SqliteOPBase(true);
        foreach (var tableInfo in list)
        {
            sqlBase._connection.InsertOrReplace(tableInfo);
        }
        sqlBase._connection.Close();
    }


    /// <summary>
    /// IsSqlUpdate must return at least four flags, read as goods, category, sample_room and
    /// sample. A true flag sends 0 for that table, the same time a first run uses, and when all
    /// four are true every table sends 0. Example: stored time 5000 with flags
    /// [true,false,false,false] sends 0 for goods and 5000 for the other eight tables.
    /// </summary>
    public void UpdateTables(Action<float> action)
    {

        try
        {
            action?.Invoke(0.06f);
            long lastUpdateVersionTime = UserDataMgr.PlayerMemory.lastUpdateVersionTime;
            var isOk = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.IsSqlUpdate();
            var goodsupdatetime = isOk[0] ? 0 : lastUpdateVersionTime;
            var categoryupdatetime = isOk[1] ? 0 : lastUpdateVersionTime;
            var sampleroomupdatetime = isOk[2] ? 0 : lastUpdateVersionTime;
            var sampleupdatetime = isOk[3] ? 0 : lastUpdateVersionTime;
            if (isOk[0] && isOk[1] && isOk[2] && isOk[3])
            {
                lastUpdateVersionTime = 0;
            }
            action?.Invoke(0.1f);
            JHTablesList.JsonClass jsonClass = new ();
            jsonClass.tables.Add(new JHTablesList.TableClass("category", categoryupdatetime));
            jsonClass.tables.Add(new JHTablesList.TableClass("goods", goodsupdatetime));
            jsonClass.tables.Add(new JHTablesList.TableClass("client_conf", lastUpdateVersionTime));
            jsonClass.tables.Add(new JHTablesList.TableClass("sample", sampleupdatetime));
            jsonClass.tables.Add(new JHTablesList.TableClass("sample_room", sampleroomupdatetime));
            jsonClass.tables.Add(new JHTablesList.TableClass("sample_room_config", lastUpdateVersionTime));
            jsonClass.tables.Add(new JHTablesList.TableClass("house", lastUpdateVersionTime));
            jsonClass.tables.Add(new JHTablesList.TableClass("house_room", lastUpdateVersionTime));
            jsonClass.tables.Add(new JHTablesList.TableClass("favorites", lastUpdateVersionTime));
            var body = JsonConvert.SerializeObject(jsonClass);
            Dictionary<string, string> headerDic = new() {{"AppVersion",AppConst.Version}};
            action?.Invoke(0.12f);
            // Transfer progress f from 0 to 1 is mapped onto 0.15 to 0.75, so f = 0.5 gives 0.45,
            // and a negative f reports -1. The reply goes to GetTablesCallback, and the try around
            // it only catches what that method throws before its first await.
            X_SingletonMonoBehaviour<NetMgr>.Instance.LoadPost(AppConst.URL + "/tables/list", body,
                headerDic,(float f)=> {
                    if (f < 0)
                    {
                        action?.Invoke(-1);
                        return;
                    }

                    action?.Invoke(f * 0.6f + 0.15f);
                }, (object obj) =>
                {
                    try
                    {
                        GetTablesCallback(obj,action);
                    }
                    catch
                    {
                        action?.Invoke(-1);
                    }
                }
            );
        }
        catch
        {
            action?.Invoke(-1);
        }
        
    }

    private AssetBundleManifest manifest;
    private AssetBundle shared;
    private AssetBundle assetbundle;
    private Dictionary<string, AssetBundle> bundles;
    private float currentpersent;
    private float totalpersent;
    private string[] m_Variants = new string[0];

    /// <summary>
    /// Reads the manifest bundle from the goods common directory into memory. When the file is
    /// missing the method returns with the cache created but manifest null, so later loads skip
    /// dependencies.
    /// </summary>
    public void Initialize()
    {
        
        byte[] bytes = null;
        string filePath = string.Empty;
  
        bundles = new Dictionary<string, AssetBundle>();
        filePath = UTool.GetDirectory(UTool.Directory_Goods, "common") +"AssetBundle";
        if (!File.Exists(filePath))
        {
            
            return;
        }
        bytes = File.ReadAllBytes(filePath);

        assetbundle = AssetBundle.LoadFromMemory(bytes);
        manifest = assetbundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    }
    /// <summary>
    /// The bundle name is lowercased here and gets .unity3d in LoadAssetBundle; path is a subfolder
    /// placed between the common directory and the file name.
    /// </summary>
    public T LoadAsset<T>(string abname, string assetname,string path="") where T:UnityEngine.Object
    {
        abname = abname.ToLower();
        AssetBundle bundle = LoadAssetBundle(abname,path);
        return bundle.LoadAsset<T>(assetname);
    }
    /// <summary>
    /// Assets that are not found are left out, so the result can be shorter than assetNames and its
    /// indices need not match.
    /// </summary>
    public List<UnityEngine.Object> LoadPrefab(string abName ,string[] assetNames)
    {
        abName = abName.ToLower();
        List<UnityEngine.Object> assets = new List<UnityEngine.Object>();
        for (int i = 0; i < assetNames.Length; i++)
        {
            var go = LoadAsset<UnityEngine.Object>(abName, assetNames[i], "");
            if (go != null)
            {
                assets.Add(go);
            }
        }
        return assets;
    }
    /// <summary>
    /// Bundles are cached by full file name, so each is read from disk once. Dependencies load
    /// first, recursively through this method with no subfolder, so they must sit directly in the
    /// common directory. A missing file throws from File.ReadAllBytes.
    /// </summary>
    public AssetBundle LoadAssetBundle(string abname,string path="")
    {
       
        if (!abname.EndsWith(".unity3d"))
          abname += ".unity3d";

        AssetBundle bundle = null;
        if (!bundles.ContainsKey(abname))
        {
            string filePath = UTool.GetDirectory(UTool.Directory_Goods, "common") +path+ abname;
            Debug.Log("LoadFile::>> " + filePath);
            LoadDependencies(abname);
            bundle = AssetBundle.LoadFromMemory(File.ReadAllBytes( filePath));
            bundles.Add(abname, bundle);
        }
        else
        {
            bundles.TryGetValue(abname, out bundle);
        }
        return bundle;

    }
    /// <summary>
    /// Gets the full dependency list from the manifest, remaps each name for variants, then loads
    /// each one through LoadAssetBundle.
    /// </summary>
    void LoadDependencies(string name)
    {
        if (manifest == null)
        {

            return;
        }

        string[] dependencies = manifest.GetAllDependencies(name);
        if (dependencies.Length == 0)
        {
            
            return;
        }

        for (int i = 0; i < dependencies.Length; i++)
            dependencies[i] = RemapVariantName(dependencies[i]);

        for (int i = 0; i < dependencies.Length; i++)
        {
            
            LoadAssetBundle(dependencies[i]);
        }
             
    }
        /// <summary>
        /// Returns the name unchanged unless the manifest lists it as a variant bundle. Otherwise,
        /// among bundles with the same base name, it picks the one whose variant appears earliest
        /// in m_Variants. Example: for ui.hd with candidates ui.hd and ui.sd and m_Variants [sd,
        /// hd], ui.sd wins at index 0. With no match in m_Variants the input name is kept.
        /// </summary>
        string RemapVariantName(string assetBundleName)
    {
        string[] bundlesWithVariant = manifest.GetAllAssetBundlesWithVariant();

        if (Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
            return assetBundleName;

        string[] split = assetBundleName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        // Loop all the assetBundles with variant to find the best fit variant assetBundle.
        for (int i = 0; i < bundlesWithVariant.Length; i++)
        {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            if (curSplit[0] != split[0])
                continue;

            int found = Array.IndexOf(m_Variants, curSplit[1]);

            if (found != -1 && found < bestFit)
            {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        if (bestFitIndex != -1)
        {
            return bundlesWithVariant[bestFitIndex];
        }
        else
        {
            return assetBundleName;
        }
    }
    private void OnDestroy()
    {
        if (shared!=null)
        {
            shared.Unload(true);
        }

        if (manifest!=null)
        {
            manifest = null;
        }
    }
    



    public GameObject InstanceGameobject(GameObject prefab)
    {
        return (GameObject) GameObject.Instantiate(prefab);
    }

    

    public void UpLoadAsset(bool ifsirst = false)
    {
    }

    /// <summary>
    /// str[0] holds the reply; a null first element only logs an error, and a reply is only logged.
    /// </summary>
    void DoCheckAsstOnly(List<object> str)
    {
        if (str[0] == null)
        {
            Debug.Log("消息错误，返回");
            return;
        }

        Debug.Log(str[0].ToString());
    }

    void DoCheckAsst(List<object> str)
    {
        if (str[0] == null)
        {
            Debug.Log("消息错误，返回");
            return;
        }
    }
    
    void DoDownTableUpdateddata(List<object> obj)
    {
        
    }
}
