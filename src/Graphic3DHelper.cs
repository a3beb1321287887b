/*
 * Manages the 3D view of a sample room: it loads the room scene or a pooled room prefab, builds
 * goods models under goodsContainer, applies surface textures, and moves the 3D camera target. The
 * main path is LoadSampleRoom, then CreateSampleRoom, which either downloads a bundle and loads
 * the scene additively through LoadSecene or instantiates a pooled prefab, then LoadRoomGoods.
 * LoadRoomGoods parses goods_config JSON, fills goodsLoadingQueue, and starts texture and goods
 * coroutines; DetectLoadingGoods allows at most two goods loads in flight, using the static
 * currLoadingCount. GetSelectSampleRoomArea and GetRoomInfo map a position to a room key by
 * testing the MeshCollider bounds of scene objects named after each key. textureDic records, by
 * surface GameObject name, which goods id was applied to that surface.
 */
using DG.Tweening;
using Zalrerix;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Graphic3DHelper : X_SingletonMonoBehaviour<Graphic3DHelper>
{

    /// <summary>
    /// Written only by UpdateScrollWheelCamera, which sets its maxDistance and distance; when this
    /// is null, zoom limits are left untouched.
    /// </summary>
    public MouseScrollWheel scrollWheelCamera;
    /// <summary>
    /// Moved instantly by SetCamera3dTargetPs, which never moves it to the origin, and moved over
    /// one second by TweenCameraPosition.
    /// </summary>
    public Transform camera3DTarget;
    /// <summary>
    /// Parent for the instantiated room prefab in CreateSampleRoom and for every goods root built
    /// by InstantiateFromPrefab.
    /// </summary>
    public Transform goodsContainer;
    /// <summary>
    /// Keyed by the source URL from X_SqlMgr.GetSourceUrl and holds loaded prefabs, not scene
    /// instances. AddGoodsGo2Pool ignores a second prefab for a URL already present, so the first
    /// one stays.
    /// </summary>
    public Dictionary<string, GameObject> goodsGoPool = new Dictionary<string, GameObject>();
    public Dictionary<string, Material> materialsPool = new Dictionary<string, Material>();
    public Dictionary<string, Texture2D> texturePool = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Maps a surface GameObject name to the goods id whose image was applied to it. LoadRoomGoods
    /// replaces it with the room config's dictionary, and SaveTextureToDic adds or overwrites
    /// entries as images arrive.
    /// </summary>
    public Dictionary<string, int> textureDic = new Dictionary<string, int>();

    /// <summary>
    /// Set by LoadSampleRoom from the database record. While it is null, area, room and panorama
    /// lookups return early.
    /// </summary>
    public model_sample_room selectSampleRoomData;
    /// <summary>
    /// Read for sample_id, house_id and is_split but not assigned in this class. It has to be set
    /// before those lookups run with a room selected, or they throw on dereference.
    /// </summary>
    public model_sample selectSampleData;
    public model_goods currSelectedGoodsData;
    /// <summary>
    /// Filled by InitAllOutLine with one Outline per room area. DecorateLoadingAllTextures textures
    /// each of them when no single area is selected.
    /// </summary>
    private List<Outline> mAreaOutlineList = new List<Outline>();
    /// <summary>
    /// The area chosen through the "AddOutLine" message; null means no area is selected.
    /// </summary>
    private Outline mSelectArea = null;
    public bool IsDrawRoomDIY = false;

    /// <summary>
    /// Drained by DetectLoadingGoods; both load methods clear and refill it from the room's goods
    /// config.
    /// </summary>
    private Queue<GoodsPlaceCfg> goodsLoadingQueue = new Queue<GoodsPlaceCfg>();
    private TaskX loadObjTask;
    /// <summary>
    /// Registers the message handlers while enabled, so other code can place goods, tween the
    /// camera target and select an area by message name.
    /// </summary>
    private void OnEnable()
    {
        AssignSys.AddAss<model_goods>("PlaceGoods", PlaceGoods);
        AssignSys.AddAss<Vector3>("TweenerCameraTargetPosition", TweenCameraPosition);
        AssignSys.AddAss<Outline>("AddOutLine", SetOutlineArea);
    }

    /// <summary>
    /// Removes the same delegates registered in OnEnable, so a disabled helper stops receiving
    /// these messages.
    /// </summary>
    private void OnDisable()
    {
        AssignSys.RemoveAt<model_goods>("PlaceGoods", PlaceGoods);
        AssignSys.RemoveAt<Vector3>("TweenerCameraTargetPosition", TweenCameraPosition);
        AssignSys.RemoveAt<Outline>("AddOutLine", SetOutlineArea);
    }

    /// <summary>
    /// Passing null clears the selection, which makes GetSelectedAreaRelative return zero and
    /// RotateMeshUV do nothing.
    /// </summary>
    void SetOutlineArea(Outline ol)
    {
        mSelectArea = ol;
    }

    /// <summary>
    /// Returns the world-space center of the selected area's MeshCollider bounds, or Vector3.zero
    /// when nothing is selected. The area object must carry a MeshCollider, because GetComponent is
    /// dereferenced directly.
    /// </summary>
    public Vector3 GetSelectedAreaRelative()
    {
        if (mSelectArea == null)
        {
            return Vector3.zero;
        }
        else
        {
            return mSelectArea.gameObject.GetComponent<MeshCollider>().bounds.center;
        }
    }

    /// <summary>
    /// Stores the goods as the current selection before branching, so later texture saving sees it.
    /// It acts only in 3D view mode; in other modes the selection is still updated but nothing is
    /// created.
    /// </summary>
    public void PlaceGoods(model_goods selectGoods)
    {
        if (selectGoods == null)
        {
            return;
        }

        currSelectedGoodsData = selectGoods;
        if (DrawerMgr.viewMode == ViewMode._3D)
        {
            // The static flag picks the path: a texture applied to a surface, or a draggable model
            // created from the goods data.
            if (Goods.IsResourceMaterialTexture)
            {
                DrawerMgr.Instance.CreateObjectTexture();
            }
            else
            {
                DrawerMgr.Instance.HitCreateDragGoods(selectGoods, null);
            }
        }
    }

    void ReplaceGoods(model_goods _goods)
    {
    }




    /// <summary>
    /// 加载样板间 俯视图
    /// </summary>
    /// <param name="sampledata"></param>
    public void LoadSampleRoom(model_sample_room sampleRoomData, System.Action<float> progressCall = null)
    {
        // Uses the passed room only for its id; the stored selection is the database record. When
        // there is no input or no record, progressCall receives 1 at once, so a progress bar still
        // completes.
        if (sampleRoomData != null)
        {
            selectSampleRoomData = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomById_S(sampleRoomData.sample_room_id);

            if (selectSampleRoomData != null)//场景已经创建
            {
                CreateSampleRoom(selectSampleRoomData, false, progressCall);
            }
            else
            {
                progressCall?.Invoke(1);
            }
        }
        else
        {
            progressCall?.Invoke(1);
        }
    }

    /// <summary>
    /// Adds an Outline to each scene object named by an area key from GetSelectSampleRoomArea. The
    /// room scene must already be loaded so that GameObject.Find can locate those objects.
    /// </summary>
    public void InitAllOutLine()
    {
        var allArea = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.GetSelectSampleRoomArea();
        if (allArea == null) return;

        foreach (var name in allArea.Keys)
        {
            GameObject go = GameObject.Find(name);
            mAreaOutlineList.Add(go.AddComponent<Outline>());
        }
    }

    /// <summary>
    /// Destroys the Outline components from last to first. The destroyed entries stay in the list
    /// and then compare equal to null under Unity's object equality, which the null check in
    /// DecorateLoadingAllTextures skips.
    /// </summary>
    public void ClearAllOutLine()
    {
        for (int i = mAreaOutlineList.Count - 1; i >= 0; i--)
        {
            Object.Destroy(mAreaOutlineList[i]);
        }
    }

    /// <summary>
    /// 获得当前场景图中配置，返回key--对应区域key，value--对应的区域名称
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> GetSelectSampleRoomArea()
    {
        // Sample-level config wins whenever it has at least one row; otherwise the house's room
        // config is used. For example, sample rows {k1: A} return only k1, while zero sample rows
        // return every house row.
        Dictionary<string, string> mDic = new Dictionary<string, string>();
        if (selectSampleRoomData == null)
        {
            return null;
        }

        //样板间中有配置
        var list = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomCfgBy(selectSampleData.sample_id);
        if (list.Count > 0)
        {
            foreach (var item in list)
            {
                // Dictionary.Add throws ArgumentException if two config rows share a room_key.
                mDic.Add(item.room_key, item.room_name);
            }
            return mDic;
        }
        else//从户型中取数据
        {
            var houseList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetHouseRoomCfgBy(selectSampleData.house_id);
            if (houseList.Count >= 0)
            {
                foreach (var item in houseList)
                {
                    mDic.Add(item.room_key, item.room_name);
                }
            }
        }
        return mDic;
    }


    /// <summary>
    /// Finds the room under the FPS camera's parent and returns that room's configured panorama
    /// position. It falls back to the camera's own position when the room has no row or the row's
    /// position is zero. If the FPS camera is missing, both positions stay zero, so the lookup uses
    /// the origin.
    /// </summary>
    public Vector3 GetCurrRoomPanoramaPosition()
    {
        Vector3 currCameraPos = Vector3.zero;
        Vector3 currPositon = Vector3.zero;
        if (CameraMgr.Instance.camera3D_FPS_Cam)
        {
            currCameraPos = CameraMgr.Instance.camera3D_FPS_Cam.transform.position;
            currPositon = CameraMgr.Instance.camera3D_FPS_Cam.transform.parent.position;
        }

        RoomNameClass roomInfo = GetRoomInfo(currPositon);

        if (selectSampleRoomData == null) return currCameraPos;
        //样板间中有配置
        var sampleRoomConfigList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomCfgBy(selectSampleData.sample_id);

        // A non-empty sample config without a row for this room still falls through to the house
        // config below.
        if (sampleRoomConfigList.Count > 0)
        {

            foreach (var item in sampleRoomConfigList)
            {
                if (item.room_key == roomInfo.roomKey)
                {
                    // A zero vector is treated as "no panorama position configured" rather than as
                    // a real point at the origin.
                    if (VectorEx.ToVector3(item.panorama_position) == Vector3.zero)
                    {
                        return currCameraPos;
                    }
                    else
                    {
                        return item.panorama_position.ToVector3();
                    }
                }
            }
        }


        //从户型中取数据
        var hourseRoomCfgList = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetHouseRoomCfgBy(selectSampleData.house_id);
        if (hourseRoomCfgList.Count >= 0)
        {
            foreach (var item in hourseRoomCfgList)
            {
                if (item.room_key == roomInfo.roomKey)
                {
                    if (VectorEx.ToVector3(item.panorama_position) == Vector3.zero)
                    {
                        return currCameraPos;
                    }
                    else
                    {
                        return item.panorama_position.ToVector3();
                    }
                }

            }
        }
        return currCameraPos;

    }
    /// <summary>
    /// 当前场景所有物品数据
    /// </summary>
    /// <returns></returns>
    public List<GoodsPlaceCfg> ALLGoodsPlaceInfo()
    {
        // Converts each Goods in DrawerMgr.listGoods into a placement record, tagging it with the
        // room that contains its pos3d. Items for which Goods.ToPlaceCfg returns null are dropped.
        List<GoodsPlaceCfg> dataList = new List<GoodsPlaceCfg>();

        foreach (var item in DrawerMgr.Instance.listGoods)
        {
            RoomNameClass roomInfo = GetRoomInfo(item.pos3d);
            GoodsPlaceCfg placeInfo = Goods.ToPlaceCfg(item, roomInfo);
            if (placeInfo != null)
            {
                dataList.Add(placeInfo);
            }
        }
        return dataList;
    }

    /// <summary>
    /// 获得当前区域所有物品数据
    /// </summary>
    /// <returns></returns>
    public List<GoodsPlaceCfg> GetCurrRoomPlaceInfoByPosition(Vector3 currPositon)
    {
        List<GoodsPlaceCfg> dataList = new List<GoodsPlaceCfg>();

        RoomNameClass roomInfo = GetRoomInfo(currPositon);
        foreach (var item in ALLGoodsPlaceInfo())
        {
            // Both key and name must match, so a goods record tagged with only one of them equal
            // is not included.
            if (item.roomInfo.roomKey == roomInfo.roomKey && item.roomInfo.roomName == roomInfo.roomName)
            {
                dataList.Add(item);
            }
        }

        return dataList;
    }

    public RoomNameClass GetRoomInfo(Vector3 pos)
    {
        // Tests each area in the dictionary's enumeration order and returns the first area whose
        // collider bounds contain the point. If the room is unset or nothing matches, the freshly
        // constructed RoomNameClass is returned.
        RoomNameClass roomInfo = new RoomNameClass();
        var pairs = GetSelectSampleRoomArea();
        if (pairs == null) return roomInfo;
        foreach (var pair in pairs)
        {
            GameObject go = GameObject.Find(pair.Key);

            if (go != null)
            {
                MeshCollider mc = go.GetComponent<MeshCollider>();
                if (mc != null)
                {
                    Bounds bounds = mc.bounds;
                    // The point is moved to the area object's height, so only x and z decide
                    // containment. For example, pos (3, 1.6, 2) with the area at y 0 is tested as
                    // (3, 0, 2), which keeps a raised camera or object inside the floor area below
                    // it.
                    Vector3 currPos = new Vector3(pos.x, go.transform.position.y, pos.z);
                    if (bounds.Contains(currPos))
                    {
                        roomInfo.roomKey = pair.Key;
                        roomInfo.roomName = pair.Value;
                        break;
                    }
                }
            }

        }
        return roomInfo;
    }

    /// <summary>
    /// 在线一键加载场景
    /// </summary>
    /// <param name="data"></param>
    public void OneKeyLoadRoomGoods(model_sample_room data)
    {
        // For samples that are not split, a selected area is required; without one a message box
        // is shown and nothing loads.
        if (!selectSampleData.is_split)//非复合装修 需要判断
        {
            if (mSelectArea == null)
            {
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "请选中要装修得房间"), null, null);
                return;
            }
        }


        // Without a valid goods_config nothing is queued and no textures are applied.
        if (!data.goods_config.IsValid())
        {
            return;
        }


        // Unlike LoadRoomGoods, this path leaves textureDic as it is. Only the config's floor
        // entries are applied, by DecorateLoadingAllTextures, to the selected area or to every
        // outlined area.
        PlaceRoomGoodsInfo roomGoods = JsonConvert.DeserializeObject<PlaceRoomGoodsInfo>(data.goods_config);
        // Clearing first discards goods still queued from an earlier load before the new list is
        // enqueued.
        goodsLoadingQueue.Clear();
        foreach (var item in roomGoods.goodsList)
        {
            goodsLoadingQueue.Enqueue(item);
        }
        //总线程数目
        currLoadingCount = 0;
        //加载大图背景
        if (data.camera_images.IsValid())
        {
            // The background image loads alongside the goods; a null texture from the loader is
            // ignored.
            NetMgr.Instance.LoadImage(UTool.Directory_Scene, data.sample_room_id.ToString(), data.camera_images,
                delegate (Texture2D sp)
                {
                    if (sp != null)
                    {
                        X_SingletonMonoBehaviour<Graphic2DHelper>.Instance.CreateSampleRoomCameraImg(sp);
                    }
                }
                );
        }
        // Textures and goods load in separate coroutines, so they progress in parallel rather than
        // one after the other.
        StartCoroutine(DecorateLoadingAllTextures(roomGoods.textureDic));
        StartCoroutine(DetectLoadingGoods());
    }

    /// <summary>
    /// 在线装修场景
    /// </summary>
    /// <param name="data"></param>
    public void LoadRoomGoods(model_sample_room data)
    {
        // Loads the full saved design: textureDic becomes the config's dictionary, and
        // LoadingAllTextures reapplies every entry to the matching scene object by name.
        if (!data.goods_config.IsValid()) return;


        PlaceRoomGoodsInfo roomGoods = JsonConvert.DeserializeObject<PlaceRoomGoodsInfo>(data.goods_config);
        textureDic.Clear();
        textureDic = roomGoods.textureDic;


        goodsLoadingQueue.Clear();
        foreach (var item in roomGoods.goodsList)
        {
            goodsLoadingQueue.Enqueue(item);
        }
        //总线程数目
        currLoadingCount = 0;
        //加载大图背景
        if (data.camera_images.IsValid())
        {
            NetMgr.Instance.LoadImage(UTool.Directory_Scene, data.sample_room_id.ToString(), data.camera_images,
                delegate (Texture2D sp)
                {
                    if (sp != null)
                    {
                        X_SingletonMonoBehaviour<Graphic2DHelper>.Instance.CreateSampleRoomCameraImg(sp);
                    }
                }
                );
        }

        //加载贴图
        StartCoroutine(LoadingAllTextures());
        StartCoroutine(DetectLoadingGoods());
    }

    /// <summary>
    /// 贴图加载
    /// </summary>
    /// <param name="sanpleTexDic"></param>
    /// <returns></returns>
    IEnumerator DecorateLoadingAllTextures(Dictionary<string, int> sanpleTexDic)
    {
        // Considers only keys containing "floor" or "Floor"; all other surface entries in the
        // sample dictionary are ignored. Each texture request is followed by a 0.1 s wait.
        if (sanpleTexDic != null && sanpleTexDic.Count > 0)
        {
            List<string> goList = new List<string>(sanpleTexDic.Keys);
            foreach (string name in goList)
            {
                if (name.Contains("floor") || name.Contains("Floor"))
                {
                    model_goods temData = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsById_S(sanpleTexDic[name]);
                    // The floor's goods is left as the selected goods data; SetTextureAsync records
                    // temData for the surface whatever is selected when its image arrives.
                    currSelectedGoodsData = temData;

                    // With an area selected, the floor goods goes only to that area; otherwise it
                    // goes to every outlined area still alive.
                    if (mSelectArea != null && temData != null)
                    {
                        SetTextureAsync(mSelectArea.gameObject, temData);
                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        foreach (var item in mAreaOutlineList)
                        {
                            if (item != null)
                            {
                                SetTextureAsync(item.gameObject, temData);
                                yield return new WaitForSeconds(0.1f);
                            }
                        }
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// 贴图加载
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadingAllTextures()
    {
        // Keys are copied first because image callbacks run SaveTextureToDic, which writes to
        // textureDic while this coroutine is still iterating across yields.
        List<string> goList = new List<string>(textureDic.Keys);
        foreach (string name in goList)
        {
            GameObject obj = GameObject.Find(name);
            model_goods temData = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetGoodsById_S(textureDic[name]);
            // A surface missing from the scene, or a goods id with no record, is skipped without
            // the 0.1 s wait.
            if (obj != null && temData != null)
            {
                SetTextureAsync(obj, temData);
                yield return new WaitForSeconds(0.1f);
            }
        }


        yield return null;
    }

    /// <summary>
    /// 带样式加载商品
    /// </summary>
    /// <returns></returns>
    IEnumerator DetectLoadingGoods()
    {
        // currLoadingCount is static, so every instance shares the limit of two loads in flight.
        // Below the limit it dequeues without yielding, so the first two loads start in the same
        // frame. The coroutine ends when the queue is empty, not when the last load finishes.
        while (goodsLoadingQueue.Count > 0)
        {
            // With five queued items, two start at once; the loop then polls every 0.1 s until a
            // completion callback lowers the count.
            if (currLoadingCount >= 2)
            {
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                currLoadingCount++;

                var temData = goodsLoadingQueue.Dequeue();
                GUIConsole.Instance.HandleLog("===curr loading goods..." + temData.goodsId, "", LogType.Log);
                // The completion callback frees one slot. If LoadingGoods never calls it, the
                // count stays raised and only one or no slot remains for later goods.
                DrawerMgr.Instance.LoadingGoods(temData, delegate ()
                {
                    currLoadingCount--;
                });
            }
        }
        yield return null;
    }



    /// <summary>
    /// 旋转选中区域Mesh  
    /// </summary>
    /// <param name="degree"></param>
    public void RotateMeshUV(float degree)
    {
        // Accessing renderer.material gives the renderer its own material instance, so only the
        // selected area is affected.
        if (mSelectArea == null || mSelectArea.GetComponent<MeshRenderer>() == null || mSelectArea.GetComponent<MeshRenderer>().material == null) return;
        Material mat_new = mSelectArea.GetComponent<MeshRenderer>().material;
        // The main tiling is read before the shader swap and written to all four texture slots, so
        // each map shares the same tiling under the rotating shader.
        Vector2 ts = mat_new.mainTextureScale;
        mat_new.shader = Shader.Find("JH_PBR_Rotate");
        mat_new.SetTextureScale("_MainTex", ts);
        mat_new.SetTextureScale("_BumpMap", ts);
        mat_new.SetTextureScale("_OcclusionMap", ts);
        mat_new.SetTextureScale("_MetallicGlossMap", ts);
        mat_new.SetFloat("_RotateAngle", degree);
        mSelectArea.GetComponent<MeshRenderer>().material = mat_new;
    }


    /// <summary>
    /// 处理场景模型
    /// 灯光失效
    /// 隔断传入WallFloor脚本
    /// </summary>
    public void HandleRoomModel(string name)
    {
        // Prepares a freshly loaded room scene. It deactivates every GameObject that carries a
        // Light under the root, then classifies meshes by name into wall, floor and roof layers.
        GameObject rootRoom = GameObject.Find(name);
        if (rootRoom == null) return;

        //灯光
        Light[] lights = rootRoom.GetComponentsInChildren<Light>();
        if (lights != null)
        {
            foreach (Light item in lights)
            {
                item.gameObject.SetActive(false);
            }
        }


        //隔断
        MeshRenderer[] renders = rootRoom.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in renders)
        {
            // Names are lowered first, so matching is case-insensitive.
            string meshName = mr.name.ToLower();
            // Wall is tested before floor, so a name such as "floor_wall01" becomes a wall.
            // WallFloorEdit is added only once per object, so calling this again does not stack
            // components.
            if (meshName.Contains("wall") || meshName.Contains("Wall"))
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_Wall");
                if (!mr.gameObject.GetComponent<WallFloorEdit>())
                    mr.gameObject.AddComponent<WallFloorEdit>().Init(WallFloorEditMode.wall);
            }
            else if (meshName.Contains("floor") || meshName.Contains("Floor"))
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_Floor");
                if (!mr.gameObject.GetComponent<WallFloorEdit>())
                    mr.gameObject.AddComponent<WallFloorEdit>().Init(WallFloorEditMode.floor);
            }
            else if (meshName.Contains("top") || meshName.Contains("Top"))//迎光面
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_roof2");
            }
        }
    }

    public void CreateSampleRoom(model_sample_room data, bool needAlign = false, System.Action<float> progressCall = null)
    {
        // Pooled rooms are instantiated directly. Otherwise the model is downloaded with progress
        // scaled as follows: download 0–0.6, scene loading 0.6–0.9, then exactly 1 when finished.
        // For example, scene progress 0.5 reports 0.6 + 0.15 = 0.75.
        GameObject prefab = GetGoodsGoFromPool(X_SqlMgr.GetSourceUrl(data));
        if (prefab == null)
        {
            TaskMgr.Instance.AddIE(UTool.NewId, HttPItemX.LoadSampleroomModel(data,

                (f) =>
                {
                    progressCall?.Invoke(f * 0.6f);
                },
                null, null,
                (bundle) =>
                {
                    if (bundle)
                    {
                        bool isloaded = false;
                        StartCoroutine(LoadSecene(data, (f) =>
                        {
                            progressCall?.Invoke(0.6f + f * 0.3f);
                            // Scene progress can pass 0.99 more than once, from the polled value
                            // and from the final 1. The flag keeps finalization to a single run.
                            if (!isloaded && f > 0.99f)
                            {
                                isloaded = true;
                                // Unloading with false releases the bundle while keeping the
                                // objects already loaded from it; this happens only after the
                                // scene finished loading from it.
                                bundle.Unload(false);
                                bundle = null;
                                HandleRoomModel(data.scene_name);
                                CameraMgr.Instance.InitFpsPos();
                                AssignSys.Invoke<ViewMode>("ChangeViewMode", ViewMode._3D, AssignSys.ACDT.Default, 3f);

                                progressCall?.Invoke(1f);
                                // Goods and textures load only after the scene objects exist,
                                // because the texture pass finds surfaces by GameObject name.
                                LoadRoomGoods(data);
                            }
                        }));
                    }
                    else
                    {
                        // The first failed bundle load triggers one retry with the final argument
                        // set to true. A second failure shows a message box whose confirm action
                        // calls Undo.
                        TaskMgr.Instance.AddIE(UTool.NewId, HttPItemX.LoadSampleroomModel(data,
                                (f) => { progressCall?.Invoke(f * 0.6f); },
                                null, null,
                                (bundle0) =>
                                {
                                    if (bundle0)
                                    {
                                        bool isloaded = false;
                                        StartCoroutine(LoadSecene(data, (f) =>
                                        {
                                            progressCall?.Invoke(0.6f + f * 0.3f);
                                            if (!isloaded && f > 0.99f)
                                            {
                                                isloaded = true;
                                                bundle0.Unload(false);
                                                bundle0 = null;
                                                HandleRoomModel(data.scene_name);
                                                CameraMgr.Instance.InitFpsPos();
                                                AssignSys.Invoke<ViewMode>("ChangeViewMode", ViewMode._3D, AssignSys.ACDT.Default, 3f);

                                                progressCall?.Invoke(1f);
                                                LoadRoomGoods(data);
                                            }
                                        }));


                                    }
                                    else
                                    {
                                        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "场景bundle加载失败！"),
                                              () =>
                                              {
                                                  X_Singleton<X_UIEnterMgr>.Instance.Undo();
                                              }, null);
                                    }
                                },
                                true), ETaskCategory.CommonType, true);

                    }
                },
                false), ETaskCategory.CommonType, true);
        }
        else
        {
            // The pooled path jumps straight to full progress, since no download or scene load
            // happens.
            progressCall?.Invoke(1f);

            GameObject room = Instantiate(prefab);
            room.transform.SetParent(goodsContainer);
            SetCamera(room);
            DrawerMgr.Instance.UpdateDesktopGoodsPosition(.1f);


            LoadRoomGoods(data);
            CameraMgr.Instance.InitFpsPos();
        }
    }

    private IEnumerator LoadSecene(model_sample_room data, System.Action<float> action = null)
    {
        // Picks the scene name to load. When the sample has a nonzero org_sample_id, the scene
        // name of that sample's room record is used if one exists.
        model_sample sampleData = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleById_S(data.sample_id);

        string scenename = data.scene_name;
        bool isIntelligent = false;
        //是否体验样板间
        if (sampleData.org_sample_id != 0)
        {
            isIntelligent = true;
        }
        if (isIntelligent )
        {
            //查找个性化样板间 unity名称;
            model_sample_room dat = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomByIdPefab(sampleData.org_sample_id, true);
            if (dat != null)
            {
                scenename = dat.scene_name;
            }
        }

        // Additive loading keeps the current scene's objects, including this helper and the UI,
        // alive alongside the room.
        AsyncOperation asy = SceneManager.LoadSceneAsync(scenename, LoadSceneMode.Additive);


        // When Unity returns no operation, for example for an unknown scene name, a message box
        // offers Undo and the coroutine ends.
        if (asy == null)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "场景加载失败！"),
            () =>
            {
                X_Singleton<X_UIEnterMgr>.Instance.Undo();
            }, null);
            yield break;
        }

        // Progress is reported once per frame until the operation finishes, then 1 is reported
        // explicitly.
        while (asy.isDone == false)
        {
            action?.Invoke(asy.progress);
            yield return new WaitForEndOfFrame();
        }
        yield return asy;

        action?.Invoke(1f);
        GUIConsole.Instance.HandleLog("CreateSampleRoom ..... 6", "i", LogType.Log);
        StopCoroutine(LoadSecene(data, action));
    }

    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="sampleRoomObj"></param>
    private void SetCamera(GameObject sampleRoomObj)
    {
        // Classifies the instantiated room's meshes like HandleRoomModel but with lowercase-only
        // checks, and also treats "ceil" as roof; it then switches to the 3D view.
        if (sampleRoomObj == null)
            return;

        MeshRenderer[] renders = sampleRoomObj.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer mr in renders)
        {
            string name = mr.name.ToLower();
            if (name.Contains("wall"))
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_Wall");
                if (!mr.gameObject.GetComponent<WallFloorEdit>())
                    mr.gameObject.AddComponent<WallFloorEdit>().Init(WallFloorEditMode.wall);
            }
            else if (name.Contains("floor"))
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_Floor");
                if (!mr.gameObject.GetComponent<WallFloorEdit>())
                    mr.gameObject.AddComponent<WallFloorEdit>().Init(WallFloorEditMode.floor);
            }
            else if (name.Contains("top") || name.Contains("ceil"))
            {
                CGTools.SetLayer(mr.gameObject, "3DObject_roof2");
            }
        }

        var bounds = CGTools.GetBounds(sampleRoomObj);

        var center = bounds.center;

        AssignSys.Invoke<ViewMode>("ChangeViewMode", ViewMode._3D, AssignSys.ACDT.Default, 3f);
    }
    /// <summary>
    /// Gives the material a name built from a timestamp and the object's name, then assigns it to
    /// the renderer. It returns false when the object, material or MeshRenderer is missing.
    /// </summary>
    public static bool SetMaterial(GameObject go, Material mat)
    {
        if (go == null || mat == null)
        {
            return false;
        }
        if (go.GetComponent<MeshRenderer>() == null)
        {
            return false;
        }
        mat.name = RectTool.GetTimeStamp(false) + go.name + "model_goods";
        go.GetComponent<MeshRenderer>().material = mat;
        return true;
    }
    public static bool SetMainTexture(GameObject go, Texture texture)
    {
        if (go == null || texture == null)
        {
            return false;
        }
        MeshRenderer meshR = go.GetComponent<MeshRenderer>();
        if (meshR == null)
        {
            return false;
        }
        // Clears the normal map so a previous surface's bump map does not stay under the new main
        // texture. A texture that is not a Texture2D becomes null through the as cast.
        meshR.material.SetTexture("_MainTex", texture as Texture2D);
        meshR.material.SetTexture("_BumpMap", null);
        return true;
    }
    public static bool SetBumpTexture(GameObject go, Texture texture)
    {
        if (go == null || texture == null)
        {
            return false;
        }
        MeshRenderer meshR = go.GetComponent<MeshRenderer>();
        if (meshR == null)
        {
            return false;
        }
        // Builds a new Standard material with the old properties copied in, then sets the normal
        // map. The renderer's previous material is replaced, not edited.
        Material mMaterial = new Material(Shader.Find("Standard"));
        mMaterial.CopyPropertiesFromMaterial(meshR.material);
        mMaterial.EnableKeyword("_DETAIL_MULX2");
        mMaterial.SetTexture("_BumpMap", texture as Texture2D);
        meshR.material = mMaterial;
        return true;
    }
    public void UpdateCameraPosition(List<Goods> listGoods)
    {
        // Runs only when no apartment rooms exist; otherwise the camera is centered from rooms by
        // UpdateCameraPosition(out float).
        if (ApartmentMgr.Instance.RoomList.Count > 0)
        {
            return;
        }
        int count = 0;
        Vector3 buildingCenter = Vector3.zero;
        float distance = 0;
        Vector3 lastPoint = Vector3.zero;
        // The center is the mean position of the goods that have models. The distance is the
        // largest gap between consecutive such goods in list order, and a previous point at the
        // origin counts as none. For goods at (0,0,0), (4,0,0) and (4,0,3): the second gap is
        // skipped, the third is 3, and the center is (8/3, 0, 1).
        listGoods.ForEach(delegate (Goods ele)
        {
            if (ele.GoGoods != null)
            {
                count++;
                if (lastPoint != Vector3.zero)
                {
                    distance = Mathf.Max(distance, Vector3.Distance(lastPoint, ele.GoGoods.transform.position));
                }
                lastPoint = ele.GoGoods.transform.position;
                buildingCenter += ele.GoGoods.transform.position;
            }
        });
        if (count > 0)
        {
            buildingCenter /= (float)count;
            SetCamera3dTargetPs(buildingCenter);
            CameraMgr.Instance.SetCenterPosition(buildingCenter);
            UpdateScrollWheelCamera(distance);
        }
    }

    public void CreateGoods(model_goods data, System.Action<float> processCallback, System.Action<GameObject> endCallback)
    {
        // A pooled hit hands endCallback the pooled prefab itself, not an instance; otherwise the
        // model download is queued under the ModelLoad category. endCallback must not be null on
        // the pooled path, since it is invoked directly.
        GameObject prefab = GetGoodsGoFromPool(X_SqlMgr.GetSourceUrl(data));
        if (prefab == null)
        {
            TaskMgr.Instance.AddIEX(UTool.NewId, HttPItemX.LoadGoodsModel(data, processCallback, null, endCallback, null, true), ETaskCategory.ModelLoad, true);
        }
        else
        {
            processCallback?.Invoke(1);
            endCallback(prefab);
        }
    }


    public void TweenCameraPosition(Vector3 pos)
    {
        // Unlike SetCamera3dTargetPs, this does not skip zero, so the message can move the target
        // to the origin.
        camera3DTarget.transform.DOMove(pos, 1);
    }

    public GameObject GetGoodsGoFromPool(string name)
    {
        // Returns null for an unknown URL, which callers treat as "download needed".
        if (goodsGoPool.ContainsKey(name))
        {
            return goodsGoPool[name];
        }
        return null;
    }

    public void AddGoodsGo2Pool(string name, GameObject g)
    {
        if (goodsGoPool.ContainsKey(name))
        {
            return;
        }
        goodsGoPool.Add(name, g);
    }

    public void CreateGoods(model_goods data, Vector3 position, Goods goods, List<Goods> list, bool needAlign = false, System.Action<float> progressCall = null, System.Action callback = null)
    {
        // Syncs the goods' position from its 2D thumbnail first, because both paths place the
        // model at goods.pos3d.
        goods.UpdateGoodPos(goods.Thumb.RectTran.anchoredPosition);
        GameObject pooledPrefab = GetGoodsGoFromPool(X_SqlMgr.GetSourceUrl(data));
        if (pooledPrefab == null)
        {
            // A downloaded prefab is pooled after its first use, so later goods with the same URL
            // take the instant branch. If the download yields null, nothing is added and callback
            // is never invoked.
            TaskMgr.Instance.AddIE(UTool.NewId, HttPItemX.LoadGoodsModel(data, progressCall, null, delegate (GameObject prefab)
            {
                if (prefab != null)
                {
                    GameObject root = InstantiateFromPrefab(prefab, goods);
                    RectTool.UpdateModelMat(root);
                    goods.GoGoods = root;
                    goods.GoGoods.transform.localPosition = goods.pos3d;
                    list.Add(goods);
                    AddGoodsGo2Pool(X_SqlMgr.GetSourceUrl(data), prefab);
                    UpdateCameraPosition(list);
                    if (needAlign)
                    {
                        goods.Update3DGoodsRotationFromThumb();
                    }
                    DrawerMgr.Instance.UpdateDesktopGoodsPosition(.1f);
                    callback?.Invoke();
                }
            }, null, true), ETaskCategory.CommonType, true);
        }
        else
        {
            progressCall?.Invoke(1);
            GameObject root = InstantiateFromPrefab(pooledPrefab, goods);
            goods.GoGoods = root;
            goods.GoGoods.transform.localPosition = goods.pos3d;
            list.Add(goods);
            UpdateCameraPosition(list);
            if (needAlign)
            {
                goods.Update3DGoodsRotationFromThumb();
            }
            DrawerMgr.Instance.UpdateDesktopGoodsPosition(.1f);
            callback?.Invoke();
        }
    }

    /// <summary>
    /// Wraps a prefab instance in an empty root named goods id + "_ct_" + timestamp and parents the
    /// root to goodsContainer. The child is reset to the root's origin before its BoxCollider is
    /// copied to the root.
    /// </summary>
    public GameObject InstantiateFromPrefab(GameObject prefab, Goods good)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject root = new GameObject();
        root.name = good.data.goods_id + "_ct_" + UTool.GetTimeStamp(false);
        GameObject child = ((GameObject)Object.Instantiate(prefab));
        RectTool.UpdateModelMat(child);
        child.transform.SetParent(root.transform);
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        root.transform.SetParent(goodsContainer);
        root.transform.localScale = Vector3.one;
        // Restoring the prefab name removes the "(Clone)" suffix Unity adds on instantiation.
        child.name = prefab.name;
        CopyBoxCollider(child, root);
        root.AddComponent<DragRotator3D>().Init(good);

        // Blanket-type goods have every child collider set to trigger, so they do not physically
        // block other objects.
        if (good.attachmentType == PlaceType.Blanket)
        {
            Collider[] cs = child.GetComponentsInChildren<Collider>();
            foreach (var c in cs)
            {
                c.isTrigger = true;
            }
        }
        return root;
    }

    /// <summary>
    /// Scales by the child's x scale only. For a scale of 2, a center (0,0.5,0) and size (1,1,1)
    /// become (0,1,0) and (2,2,2). The child's collider is disabled, so only the root's trigger box
    /// remains active.
    /// </summary>
    void CopyBoxCollider(GameObject from, GameObject to)
    {
        BoxCollider cFrom = from.GetComponent<BoxCollider>();
        if (cFrom != null)
        {
            float s = from.transform.localScale.x;
            var cTo = to.AddComponent<BoxCollider>();
            cTo.center = cFrom.center * s;
            cTo.size = cFrom.size * s;
            cTo.isTrigger = true;
            cFrom.enabled = false;
        }
    }

    /// <summary>
    /// Records the current selection's goods id under the surface name, overwriting any earlier
    /// entry; it does nothing when no goods is selected.
    /// </summary>
    void SaveTextureToDic(string goName)
    {
        if (currSelectedGoodsData == null)
            return;

        if (textureDic.ContainsKey(goName))
        {
            textureDic[goName] = currSelectedGoodsData.goods_id;
        }
        else
        {
            textureDic.Add(goName, currSelectedGoodsData.goods_id);
        }
    }

    public void GetTexturesOrMat(model_goods mg, bool isTex = false)
    {
        // For non-texture goods, archive URLs ending in .zip or .z are replaced with the image
        // URL. No callback is passed, so nothing is applied to the scene here.
        string source_url = X_SqlMgr.GetSourceUrl(mg);
        if (!isTex)
        {
            if (source_url.EndsWith(".zip") || source_url.EndsWith(".z"))
            {
                source_url = mg.images;
            }
        }
        TaskMgr.Instance.AddIEX(UTool.NewId, ImageLoad.LoadImageIE(UTool.Directory_Cache, "tex_modelGoods", source_url, null, true), ETaskCategory.ImageLoad, true);
    }

    public void SetTextureAsync(GameObject go, model_goods mg, System.Action<Material> callback = null, bool be3D = true)
    {
        // The image URL replaces an archive URL, so a texture can always be loaded for the
        // surface.
        string source_url = X_SqlMgr.GetSourceUrl(mg);
        if (source_url.EndsWith(".zip") || source_url.EndsWith(".z"))
        {
            source_url = mg.images;
        }
        TaskMgr.Instance.AddIEX(UTool.NewId, ImageLoad.LoadImageIE(UTool.Directory_Cache, "tex_modelGoods", source_url, delegate (Texture2D tex)
        {
            Material mat = null;
            if (tex != null)
            {
                if (go.GetComponent<MeshRenderer>())
                {
                    // Tiling is 1000 divided by the pixel size. A 500×250 image gives (2, 4)
                    // repeats, and a 1000×1000 image gives (1, 1).
                    Vector2 ts = new Vector2(1000f / tex.width, 1000f / tex.height);
                    mat = new Material(go.GetComponent<MeshRenderer>().material.shader);
                    mat.SetTexture("_MainTex", tex);
                    mat.mainTextureScale = ts;
                    mat.SetFloat("_Glossiness", 0);//滑动条顺便归零
                    SetMaterial(go, mat);
                }
            }
            //保存贴图数据
            model_goods prevSelected = currSelectedGoodsData;
            currSelectedGoodsData = mg;
            SaveTextureToDic(go.name);
            currSelectedGoodsData = prevSelected;
            callback?.Invoke(mat);

        }, true), ETaskCategory.ImageLoad, true);
    }



    public static bool SetDetailTexture(GameObject go, Texture texture)
    {
        //set detail texture
        if (go == null || texture == null)
        {
            return false;
        }
        MeshRenderer meshR = go.GetComponent<MeshRenderer>();
        if (meshR == null)
        {
            return false;
        }
        // Same construction as SetBumpTexture but fills the detail albedo slot; the keyword
        // switches on the Standard shader's detail maps.
        Material mMaterial = new Material(Shader.Find("Standard"));
        mMaterial.CopyPropertiesFromMaterial(meshR.material);
        mMaterial.EnableKeyword("_DETAIL_MULX2");
        mMaterial.SetTexture("_DetailAlbedoMap", texture as Texture2D);
        meshR.material = mMaterial;
        return true;
    }

    /// <summary>
    /// Refreshes apartment state, then recenters the camera unless goods are being dragged on the
    /// grid.
    /// </summary>
    public void Update3DStatus()
    {
        ApartmentMgr.Instance.UpdateStatus();
        if (!DrawerMgr.Instance.isDragOnGrid)
        {
            UpdateCamera();
        }
    }

    public void UpdateCamera()
    {
        float distance;
        UpdateCameraPosition(out distance);
        UpdateScrollWheelCamera(distance);
    }

    /// <summary>
    /// A zero distance leaves the zoom alone. Otherwise max is twice the distance and the current
    /// distance is clamped. With distance 5 and min 2, max becomes 10 and distance stays 5; with
    /// min 8, distance becomes 8.
    /// </summary>
    private void UpdateScrollWheelCamera(float distance)
    {
        if (distance != 0 && scrollWheelCamera != null)
        {
            scrollWheelCamera.maxDistance = distance * 2;
            scrollWheelCamera.distance = Mathf.Clamp(distance, scrollWheelCamera.minDistance, scrollWheelCamera.maxDistance);
        }
    }

    public void RefreshCameraPos()
    {
        // Looks up the scene object named "RoomCamera". When it is absent, the target is left
        // unmoved, because SetCamera3dTargetPs ignores zero, while CameraMgr's center is still set
        // to zero.
        GameObject camera3D = GameObject.Find("RoomCamera");
        if (camera3D == null)
        {
            SetCamera3dTargetPs(Vector3.zero);
            CameraMgr.Instance.SetCenterPosition(Vector3.zero);
            return;
        }
        SetCamera3dTargetPs(camera3D.transform.position);
        CameraMgr.Instance.SetCenterPosition(camera3D.transform.position);
    }


    public void UpdateCameraPosition(out float distance)
    {
        // ApartmentMgr supplies both the center and the distance that UpdateCamera passes on to
        // the zoom limits.
        Vector3 center = ApartmentMgr.GetCenterFromRooms(out distance);
        SetCamera3dTargetPs(center);
        CameraMgr.Instance.SetCenterPosition(center);
    }

    private void SetCamera3dTargetPs(Vector3 position)
    {
        // Zero is treated as "no position", so the target is never snapped to the origin here.
        if (position != Vector3.zero)
        {
            camera3DTarget.position = position;
        }
    }

    /// <summary>
    /// 家具总线程数目
    /// </summary>
    public static int currLoadingCount;
}
