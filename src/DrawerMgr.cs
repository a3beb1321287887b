/*
 * Drives a floor-plan editor from a UI drawing area: it turns pointer, drag and scroll events into
 * 2D wall drawing or canvas panning, and creates, moves, replaces, duplicates and deletes goods
 * that each have a 2D thumb and a 3D model. Most creation paths follow one pattern: spawn a
 * loading placeholder, build the thumb through Graphic2DHelper, then ask Graphic3DHelper for the
 * model, whose callback instantiates it, adds it to listGoods and syncs the 2D and 3D poses. The
 * static drawMode and viewMode gate almost every handler. temSelectGoods, temLoadingPrefab and the
 * raycast fields are shared between calls. Undo steps go to MyCommandStack, and other parts of the
 * program reach the class through AssignSys messages registered in OnEnable.
 */
using System;
using UnityEngine;
using Dest.Math;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.UI;
using System.Collections;


/// <summary>
/// The pointer, drag, scroll and per-frame cursor code below acts only while the value is _2D.
/// ChangeViewModeTo leaves the UI raycaster on only for _2D and _Decoration.
/// </summary>
public enum ViewMode
{
    _2D,
    _3D,
    _Decoration,
    _3DFPS,       // first-person walk through the 3D house
    stall,        // street-stall scene, panned faster by MouseScrollWheel
}

/// <summary>
/// Overrides the click and DoubleClick hooks of DoubleClickMonoBehaviour. The event-system
/// interfaces deliver scroll, pointer-down and drag callbacks for the RectTransform this component
/// sits on.
/// </summary>
public class DrawerMgr: DoubleClickMonoBehaviour, IScrollHandler, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Graphic2DHelper g2d;
    /// <summary>
    /// Read when a model requested by BeginDragGoods finishes loading. While it is true, the model
    /// is parented to cursor3D so it follows the drag. Otherwise it goes straight into the goods
    /// container.
    /// </summary>
    public static bool isDragGoods;

    RectTransform mTran;
    /// <summary>
    /// Built from mTran in Start. Every screen-to-canvas conversion in this class projects onto
    /// this plane.
    /// </summary>
    public Plane DrawPlane;
    /// <summary>
    /// Holds the last valid point on DrawPlane. Update changes it only when the conversion does not
    /// return the Vector3.one marker. Wall snapping and the drawing previews read it.
    /// </summary>
    Vector3 cursorPosition;
    /// <summary>
    /// Maps a goods uuid to the world point where it was dropped. OnDragGoodsEnd writes an entry.
    /// When the model arrives after the drop, BeginDragGoods's callback moves the model to that
    /// point and removes the entry.
    /// </summary>
    public Dictionary<string, Vector3> dragPositionDic = new Dictionary<string, Vector3>();

    public static DrawMode drawMode;
    public static ViewMode viewMode;
    /// <summary>
    /// When false, drags in Drag mode no longer pan the 2D canvas through CameraDragZoomController.
    /// </summary>
    public bool isDragOnGrid = true;

    public Camera twoDCamera;
    public GraphicRaycaster raycaster;
    [HideInInspector]
    public List<Goods> listGoods;
    [HideInInspector]
    public System.Collections.Generic.List<model_order_goods> orderGoodsList;
    public model_order orderData;
    [HideInInspector]
    public List<DragRotator> listHoles;
    public UnityEngine.UI.Image grid;
    public CanvasGroup rulesContainer;
    public CanvasGroup goods2DContainer;

    [Space(12)]
    public bool isDragGoodsIn3DWorld;
    /// <summary>
    /// In 3D drag mode this follows the ground hit under the mouse. Models being dragged are
    /// parented to it until ResetGoods2Contanier moves them back.
    /// </summary>
    public Transform cursor3D;
    public GameObject cursor3DLoading;
    public Transform cursor3DForGoods;
    /// <summary>
    /// Clear3DCursorTemp destroys every child of this transform.
    /// </summary>
    public Transform cursor3DContainer;
    public GameObject loading3DPrefab;
    /// <summary>
    /// Both fields are shared by every raycast in the class instead of locals, so each raycast
    /// overwrites what the previous one left.
    /// </summary>
    Ray clickRay;
    RaycastHit hitInfo;
    /// <summary>
    /// If nothing is assigned in the inspector, Start looks up the object tagged Camera3dOverlook.
    /// </summary>
    public Camera threeDCamera;
    public Camera placeCamera;

    [Space(16)]
    public Texture dragTd;
    GameObject tempPrefab;
    /// <summary>
    /// Holds the house model being drawn. It is fetched lazily on the first rect or free-draw
    /// pointer-down and handed to NewDrawWallCommand when a drawing completes. It is then reset to
    /// null so the next drawing fetches a fresh one.
    /// </summary>
    HouseModel mHouseModel;

    public GameObject loadingPrefab;
    /// <summary>
    /// Holds the newest loading placeholder. Every creation method overwrites it. In BeginDragGoods
    /// and CreateUndoGoods the model callback replaces it with the instantiated model itself.
    /// </summary>
    GameObject temLoadingPrefab;
    model_goods mResModel;
    /// <summary>
    /// Caches model prefabs by key. The first registration for a key wins, and both clear methods
    /// empty the cache.
    /// </summary>
    private Dictionary<string, GameObject> dicKeyModelPrefab = new Dictionary<string, GameObject>();

    /// <summary>
    /// Set in OnEnable and nulled in OnDisable, so Instance is null while the component is
    /// disabled.
    /// </summary>
    static DrawerMgr instance;
    public static DrawerMgr Instance
    {
        get
        {
            return instance;
        }
    }
    private string lastKey = "";
    /// <summary>
    /// Loads testData.json from StreamingAssets, deserializes it with Newtonsoft.Json into a
    /// HouseModel and passes it to ApartmentMgr.OnHouseLoad. If the file is missing it returns
    /// without any message.
    /// </summary>
    public void ReadHouseData()
    {
        string path = Application.streamingAssetsPath + "/testData.json";//读取文件  
        if (!System.IO.File.Exists(path))
        {
            return;
        }
        System.IO.StreamReader sr = new System.IO.StreamReader(path);

        if (sr == null)
        {
            return;
        }


        string temJson = sr.ReadToEnd();

        // An empty file skips deserialization, so ApartmentMgr receives nothing.
        if (temJson.Length > 0)
        {
            var temData = Newtonsoft.Json.JsonConvert.DeserializeObject<HouseModel>(temJson);
            ApartmentMgr.Instance.OnHouseLoad(temData);
            Debug.Log("json des ok..");
        }
    }
    /// <summary>
    /// Caches the 2D helper and builds DrawPlane from this RectTransform. Both are needed before
    /// Update and the pointer handlers can convert positions. It also starts in Drag mode with
    /// empty goods and hole lists.
    /// </summary>
    private void Start()
    {
        g2d = Graphic2DHelper.Instance;
        mTran = (transform as RectTransform);
        DrawPlane = UIHelper.GetPlane(mTran);
        grid.gameObject.SetActive(true);
        drawMode = DrawMode.Drag;

        listGoods = new List<Goods>();
        listHoles = new List<DragRotator>();

        if (threeDCamera == null)
        {
            threeDCamera = GameObject.FindGameObjectWithTag("Camera3dOverlook").GetComponent<Camera>();
        }



    }

    /// <summary>
    /// Collects the distinct data objects of the placed goods using List.Contains. For example,
    /// three goods where two share one data object give two entries. With no goods it returns null
    /// rather than an empty list.
    /// </summary>
    public List<model_goods> GetModelGoodsDataList()
    {
        if (listGoods == null || listGoods.Count == 0)
        {
            return null;
        }

        List<model_goods> result = new List<model_goods>();

        foreach (Goods g in listGoods)
        {
            if (!result.Contains(g.data))
            {
                result.Add(g.data);
            }
        }

        return result;
    }

    public void ClearDragStatus()
    {
        Clear3DCursorTemp();
    }

    /// <summary>
    /// Runs only in 2D view. It tracks the cursor on the canvas and computes a snap point, which it
    /// passes to CursorManager in screen space.
    /// </summary>
    void Update()
    {
        if (viewMode != ViewMode._2D)
            return;
        
        // Vector3.one is the "not on the plane" marker, as in GetPosition. On a miss
        // cursorPosition keeps its last good value, while pos is still used below.
        var pos = UIHelper.GetPointInRectTransform(twoDCamera, Input.mousePosition, DrawPlane);
        if (pos != Vector3.one)
            cursorPosition = pos;
        // mPos stays at StaticValues.FarawayPoint unless a snap target is found.
        Vector2 mPos = StaticValues.FarawayPoint;
        // No snapping is computed while goods are being dragged.
        if (!CursorManager.Instance.IsDragGoods)
        {
            //fix pos from other point        
            var roundPoint = Corner.GetRoundVector2D(pos, Graphic2DHelper.Snap);
            var mvpPos = StaticValues.NoPosition3D;

            // A locked wall-drawing target takes priority over grid rounding.
            if (StaticValues.IsDrawingLockerWall)
            {
                mvpPos = StaticValues.LockerPointDrawWallTo;
            }
            else if (Vector2.Distance(roundPoint, pos) < 50)
            {
                mvpPos = roundPoint;
            }

            if (mvpPos != StaticValues.NoPosition3D)
            {
                // Sets the canvas z before projecting, so WorldToScreenPoint maps the point on the
                // canvas plane and not at z 0.
                mvpPos.z = transform.position.z;
                mPos = twoDCamera.WorldToScreenPoint(mvpPos);
            }
        }
        CursorManager.Instance.SetCursorSpritePosition(Input.mousePosition, pos, mPos, drawMode);
    }

    /// <summary>
    /// Returns the raw conversion of the mouse position. This includes the Vector3.one marker when
    /// the pointer is off the plane, which this method does not filter.
    /// </summary>
    public Vector3 GetCursorPosInDrawRect()
    {
        var point = Vector3.zero;
        point = UIHelper.GetPointInRectTransform(twoDCamera, Input.mousePosition, DrawPlane);

        return point;
    }

    /// <summary>
    /// Refreshes the 2D state first and the 3D state after it.
    /// </summary>
    public void UpdateStatus()
    {
        Graphic2DHelper.Instance.Update2DStatus();
        Graphic3DHelper.Instance.Update3DStatus();
    }

    /// <summary>
    /// 对门和窗的几何位置进行二次刷新，以修复误差
    /// </summary>
    public void Update3DDoorWins()
    {
        foreach (var item in listGoods)
        {
            // Only doors and windows are re-synced. They use the thumb's world position, while
            // OnGoodsThumbMoved uses the anchored position.
            if (item.IsHole())
            {
                item.Update3DGoodsByCanvasPosition(item.Thumb.transform.position);
                item.Update3DGoodsRotationFromThumb();
            }
        }
    }

    /// <summary>
    /// Lifts a canvas point to the canvas z and projects it with the 2D camera. For example,
    /// (200,300) becomes (200,300,z) and then a screen point.
    /// </summary>
    public Vector2 CanvasPoint2ScreenPoint(Vector2 source)
    {
        var input = (Vector3)(Vector2)source;
        input.z = transform.position.z;
        var output = (Vector2)twoDCamera.WorldToScreenPoint(input);

        return output;

    }

    public void ShowRule(bool isOn)
    {
        // Only the alpha changes. The CanvasGroup's interactable and blocksRaycasts settings stay
        // as they are.
        rulesContainer.alpha = isOn ? 1 : 0;
    }
    public void ShowGrid(bool value)
    {
        // Hides the grid by making it transparent, so its GameObject stays active.
        grid.color = value ? Color.white : Color.clear;
    }
    public void ShowLayoutMap(bool value)
    {

    }
    void Set2DInDraging()
    {

    }
    public void SetGoods2DCanInteract()
    {
    }

    /// <summary>
    /// Starts one coroutine per desktop-attached goods, each waiting the given delay (0.1 s by
    /// default) before refitting that goods.
    /// </summary>
    public void UpdateDesktopGoodsPosition(float delay = 0.1f)
    {
        foreach (var item in listGoods)
        {
            if (item.attachmentType == PlaceType.Desktop)
            {
                StartCoroutine(item.UpdateDeskTop3DGoodsPosition(delay));
            }
        }
    }
    void Clear3DCursorTemp()
    {
        CGTools.DestroyAllChildren(cursor3DContainer);
        tempPrefab = null;

    }

   
/// <summary>
/// Picks the paint target from the Goods resource flags, checked in the order floor, wall,
/// baseboard. Floors can be painted in 2D or 3D; walls and baseboards only in 3D. The return value
/// says whether the resource was one of these kinds, not whether a surface was hit.
/// </summary>
public bool CreateObjectTexture()
    {
        bool isFind = false;

        bool is3DModel = viewMode == ViewMode._3D;

        bool result = false;
        if (Goods.IsResourceFloorTexture)
        {
            if (is3DModel)
            {
                result = DrawFloor3DTexture();
            }
            else
            {
                result = DrawFloor2DTexture();
            }

            isFind = true;
        }
        else if (Goods.IsResourceWallTexture)
        {
            if (is3DModel)
            {
                result = DrawWallTexture();
            }

            isFind = true;
        }
        else if (Goods.IsBaseboardTexture)
        {
            if (is3DModel)
            {
                result = DrawBaseboardTexture();
            }

            isFind = true;
        }

        return isFind;
    }

    /// <summary>
    /// Casts from the 2D camera against the 2D floor layer up to 1500 units. It succeeds only when
    /// the collider has a RoomRenderer among its parents.
    /// </summary>
    private bool DrawFloor2DTexture()
    {
        clickRay = twoDCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(clickRay, out hitInfo, 1500f, PublicManager.Instance.layerMaskFloor2d)
            && (UnityEngine.Object)hitInfo.collider != (UnityEngine.Object)null)
        {
            RoomRenderer roomRenderer = CGTools.FindInParents<RoomRenderer>(hitInfo.collider.gameObject);

            if ((UnityEngine.Object)roomRenderer != (UnityEngine.Object)null)
            {
                roomRenderer.SetRoomFloorTextureData();
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// When the hit collider belongs to a room, the selected goods' material goes to both the 3D
    /// floor and that room's 2D floor collider, and the method returns true even with nothing
    /// selected. A hit outside a room still paints the hit object but returns false.
    /// </summary>
    private bool DrawFloor3DTexture()
    {
        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(clickRay, out hitInfo, 1500f, PublicManager.Instance.layerMaskFloor3d)
            && (UnityEngine.Object)hitInfo.collider != (UnityEngine.Object)null)
        {
            Debug.Log("find colider...");
            RoomRenderer roomRenderer = CGTools.FindInParents<RoomRenderer>(hitInfo.collider.gameObject);

            var cGood = Graphic3DHelper.Instance.currSelectedGoodsData;

            if ((UnityEngine.Object)roomRenderer != (UnityEngine.Object)null)
            {
                Debug.Log("find floor...");

                if (cGood != null)
                {
                    Debug.Log("change mat...");
                    SetDetailTextureAsyncByModelGoods(cGood, hitInfo.collider.gameObject, X_SqlMgr.GetSourceUrl(cGood), WallFloorEditMode.floor);
                    SetDetailTextureAsyncByModelGoods(cGood, roomRenderer.colliderFloor2d.gameObject, X_SqlMgr.GetSourceUrl(cGood), WallFloorEditMode.floor);
                }

                return true;
            }
            else if(cGood != null)
            {
                SetDetailTextureAsyncByModelGoods(cGood, hitInfo.collider.gameObject, X_SqlMgr.GetSourceUrl(cGood), WallFloorEditMode.floor);
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors DrawFloor3DTexture for walls, painting only the hit collider. It returns true only
    /// when the hit belongs to a RoomRenderer.
    /// </summary>
    private bool DrawWallTexture()
    {
        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(clickRay, out hitInfo, 1500f, PublicManager.Instance.layerMaskWall3d)
            && (UnityEngine.Object)hitInfo.collider != (UnityEngine.Object)null)
        {
            RoomRenderer roomRenderer = CGTools.FindInParents<RoomRenderer>(hitInfo.collider.gameObject);

            var cGood = Graphic3DHelper.Instance.currSelectedGoodsData;
            if ((UnityEngine.Object)roomRenderer != (UnityEngine.Object)null)
            {
                if (cGood != null)
                {
                    Debug.Log("change mat...");
                    SetDetailTextureAsyncByModelGoods(cGood, hitInfo.collider.gameObject, X_SqlMgr.GetSourceUrl(cGood), WallFloorEditMode.wall);
                }

                return true;
            }
            else if (cGood != null)
            {
                SetDetailTextureAsyncByModelGoods(cGood, hitInfo.collider.gameObject, X_SqlMgr.GetSourceUrl(Graphic3DHelper.Instance.currSelectedGoodsData), WallFloorEditMode.wall);
            }
        }

        return false;
    }
    /// <summary>
    /// Paints one surface and records an undo step. The WallFloorEdit is reused or added, and Init
    /// runs only on a new one. Painting the same goods_id again does nothing. The old material and
    /// a "before" MatC are captured before the async load, and the callback pushes the before/after
    /// pair.
    /// </summary>
    public void SetDetailTextureAsyncByModelGoods(model_goods model_Goods, GameObject go, string path, WallFloorEditMode floorOrWall = WallFloorEditMode.floor)
    {
        WallFloorEdit wall = null;
        if (go.GetComponent<WallFloorEdit>())
        {
            wall = go.GetComponent<WallFloorEdit>();
        }
        else
        {
            wall = go.AddComponent<WallFloorEdit>();
            wall.Init(floorOrWall);
        }
        // When the surface had no goods yet, model_Goods is set here first. The "before" MatC
        // therefore carries the new goods together with the old material.
        if(wall.model_Goods == null)
        {
            wall.model_Goods = model_Goods;
        }
        else if(wall.model_Goods.goods_id == model_Goods.goods_id)
        {
            return;
        }
        var oldmat = go.GetComponent<MeshRenderer>().material;
        var matc = new MatC(wall.uuid,oldmat, wall.model_Goods, false);
        Graphic3DHelper.Instance.SetTextureAsync(go, model_Goods, (mat) =>
        {
            wall.model_Goods = model_Goods;
            // The before state is flagged isStart when the old material's name lacks
            // "model_goods".
            if(!oldmat.name.Contains("model_goods"))
            {
                matc.isStart = true;
            }
            
            MyCommandStack.Instance.AddCommand_MatC(matc, new MatC(wall.uuid,mat, model_Goods, false));
        
        }, true);
    }

    /// <summary>
    /// Hits the 3D floor layer, like DrawFloor3DTexture. It hands the face to RoomRenderer as
    /// MeshFaceType.wallFloor instead of applying a goods material.
    /// </summary>
    private bool DrawWallFloorLineTexture()
    {
        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(clickRay, out hitInfo, 1500f, PublicManager.Instance.layerMaskFloor3d)
            && (UnityEngine.Object)hitInfo.collider != (UnityEngine.Object)null)
        {
            RoomRenderer roomRenderer = CGTools.FindInParents<RoomRenderer>(hitInfo.collider.gameObject);

            if ((UnityEngine.Object)roomRenderer != (UnityEngine.Object)null)
            {

                roomRenderer.SetTextureAsync(hitInfo.collider.gameObject);
                roomRenderer.AddTextureDic(hitInfo.collider.gameObject, MeshFaceType.wallFloor);

                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Casts against the baseboard layer and registers the hit face as MeshFaceType.baseboard on
    /// its room.
    /// </summary>
    private bool DrawBaseboardTexture()
    {
        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(clickRay, out hitInfo, 1500f, PublicManager.Instance.layerMaskBaseboard)
            && (UnityEngine.Object)hitInfo.collider != (UnityEngine.Object)null)
        {
            RoomRenderer roomRenderer = CGTools.FindInParents<RoomRenderer>(hitInfo.collider.gameObject);

            if ((UnityEngine.Object)roomRenderer != (UnityEngine.Object)null)
            {

                roomRenderer.SetTextureAsync(hitInfo.collider.gameObject);
                roomRenderer.AddTextureDic(hitInfo.collider.gameObject, MeshFaceType.baseboard);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves the current loading placeholder to the ground point under the mouse, within 500 units.
    /// </summary>
    public void DragGoodsOn3d()
    {
        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(clickRay, out hitInfo, 500f, PublicManager.Instance.layerMaskGround))
        {
            Debug.Log("hit point...." + hitInfo.point);

            if (temLoadingPrefab != null)
                temLoadingPrefab.transform.position = hitInfo.point;
        }
    }

    private Goods temSelectGoods;
    /// <summary>
    /// Spawns a goods in 3D with one of two positions. Without replaceGoods it uses the ground
    /// point under the mouse. With replaceGoods it takes that goods' position and rotation. Either
    /// way a placeholder shows progress until the model arrives.
    /// </summary>
    public void HitCreateDragGoods(model_goods modelGoods, Goods replaceGoods = null)
    {
        if (modelGoods == null)
            return;


        if (replaceGoods == null)
        {
            Debug.Log("hit cretate drag goods...pos....." + Input.mousePosition);
            clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);

            Physics.Raycast(clickRay, out hitInfo, 500f, PublicManager.Instance.layerMaskGround);
            Goods goods = new Goods();
            goods.data = modelGoods;
            goods.pos3d = hitInfo.point;

            Debug.DrawLine(clickRay.origin, hitInfo.point, Color.red, 10);
            temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

            LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
            temLoadingPrefab.transform.position = hitInfo.point;

            thisLoading.Init(goods.data);
            g2d.Create2DGoods(goods.pos3d, Vector3.zero, goods, () => 
            {
            });




            Graphic3DHelper.Instance.CreateGoods(modelGoods,
                (progrss) =>
                {
                    thisLoading.ProcessInit(progrss);
                },
                (prefab) =>
                {
                    if (prefab == null)
                        return;
                    goods.GoGoods = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, goods);
                    // hitInfo is read here when the prefab arrives, not when the method was
                    // called.
                    goods.GoGoods.transform.localPosition = hitInfo.point;
                    listGoods.Add(goods);
                    goods.RefreshStatus();

                    goods.Update2DTransformLayer();
                    // The 3D position is settled first. The point it returns then orients the
                    // thumb.
                    var pt = goods.Update3DGoodsByWorldPosition(goods.pos3d);
                    goods.UpdateThumbRotationFrom3DGoods(pt);
                    Destroy(temLoadingPrefab);
                }
             );
        }
        else
        {
            Goods goods = new Goods();
            goods.data = modelGoods;
            goods.pos3d = replaceGoods.pos3d;
            temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

            LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
            temLoadingPrefab.transform.position = replaceGoods.pos3d;

            thisLoading.Init(goods.data);
            g2d.Create2DGoods(replaceGoods.pos3d, replaceGoods.GoGoods.transform.localEulerAngles, goods, () =>
            {
            }); 

            Graphic3DHelper.Instance.CreateGoods(modelGoods,
                (progrss) =>
                {
                    thisLoading.ProcessInit(progrss);
                },
                (prefab) =>
                {
                    if (prefab == null)
                        return;
                    goods.GoGoods = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, goods);
                    listGoods.Add(goods);
                    goods.RefreshStatus();

                    goods.Update2DTransformLayer();
                    var pt = goods.Update3DGoodsByWorldPosition(goods.pos3d);
                    goods.UpdateThumbRotationFrom3DGoods(pt);
                    // Copying the old model's local pose last overrides whatever the
                    // world-position sync computed, so the new model stands exactly where the old
                    // one stood.
                    goods.GoGoods.transform.localPosition = replaceGoods.GoGoods.transform.localPosition;
                    goods.GoGoods.transform.localRotation = replaceGoods.GoGoods.transform.localRotation;

                    Destroy(temLoadingPrefab);
                    // DeleteGoods is raised only after the replacement model exists.
                    AssignSys.Invoke("DeleteGoods", AssignSys.ACDT.Default,3f);
                }
             );
        }
    }
    /// <summary>
    /// Restores one goods from a saved placement. The position is offset by the sample room's
    /// relative position. loadCallback runs on each early exit and at the start of the model
    /// callback, even when the prefab is null.
    /// </summary>
    public void LoadingGoods(GoodsPlaceCfg placeCfg,System.Action loadCallback = null)
    {
        if (placeCfg == null)
        {
            if(loadCallback!=null)
                loadCallback();
            return;
        }
        Goods goods = new Goods();
        goods.data = X_SqlMgr.Instance.GetGoodsById_S(placeCfg.goodsId);
        if (goods.data == null)
        {
            if (loadCallback != null)
                loadCallback();
            return;
        }
        goods.pos3d = placeCfg.position + ApartmentMgr.Instance.GetSampleRoomRelativePos();


        temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

        LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
        temLoadingPrefab.transform.position = goods.pos3d;


        thisLoading.Init(goods.data);
        // A thumb is created only when camera_images is set and the image loads. Its z is pushed
        // to -3, and rotation.x and rotation.y become the thumb's x and z Euler angles.
        if (goods.data.camera_images != null)
        {
            string cache_path = UTool.Directory_Goods;
            string cache_name = placeCfg.goodsId.ToString();
            string img_path_url = goods.data.camera_images;
            NetMgr.Instance.LoadImage(cache_path, cache_name, img_path_url, (sp) =>
            {
                if (sp != null)
                {
                    goods.Thumb = g2d.CreateGoods(goods.pos3d.ToCanvas2dByVector3D() + new Vector3(0, 0, -3),goods,sp);
                    goods.Thumb.RectTran.localEulerAngles = new Vector3(placeCfg.rotation.x, 0, placeCfg.rotation.y);

                }
            });
        }
        Graphic3DHelper.Instance.CreateGoods(goods.data,
               (progrss) =>
               {
                   thisLoading.ProcessInit(progrss);
               },
               (prefab) =>
               {
                   if(loadCallback != null)
                   {
                       loadCallback();
                   }
                   if (prefab == null)
                       return;
                   goods.GoGoods = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, goods);
                   goods.GoGoods.transform.localPosition = goods.pos3d;
                   goods.GoGoods.transform.localEulerAngles = placeCfg.rotation;
                   listGoods.Add(goods);
                   goods.RefreshStatus();

                   goods.Update2DTransformLayer();
                   var pt = goods.Update3DGoodsByWorldPosition(goods.pos3d);
                   goods.UpdateThumbRotationFrom3DGoods(pt);
                   // The placeholder is destroyed through the local thisLoading, so a later
                   // overwrite of temLoadingPrefab does not redirect this call.
                   Destroy(thisLoading.gameObject);
               }
            );
    }

    /// <summary>
    /// A key that is already present keeps its first prefab; later calls are ignored.
    /// </summary>
    public void SetModelPrefabDic(string key,GameObject go)
    {
        if (dicKeyModelPrefab.ContainsKey(key))
            return;
        dicKeyModelPrefab.Add(key,go);
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, typed as a non-generic IDictionary.
    /// </summary>
    public System.Collections.IDictionary GetModelPrefabDec()
    {
        return dicKeyModelPrefab;
    }
    void OnUpdate3DWall()
    {
        Graphic3DHelper.Instance.Update3DStatus();
    }


    /// <summary>
    /// Works only in 2D and only in a drawing mode, where a press places a wall corner through
    /// Handler2DPointerDown.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (drawMode == DrawMode.Drag || viewMode != ViewMode._2D)
        {
            return;
        }
        Handler2DPointerDown(eventData);
        var pos = GetPosition(eventData);
        Debug.Log("画户型 ---- PointerDown  eventData.position： " + eventData.position + "    getPosition： " + pos);

    }

    /// <summary>
    /// Starts canvas panning only for a non-right button in Drag mode with isDragOnGrid set. It
    /// also clears any UI selection.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
      
        if (viewMode != ViewMode._2D||eventData.IsMouseRightButton()||drawMode!= DrawMode.Drag)
        {
            return;
        }
        var pos = GetPosition(eventData);
        if (isDragOnGrid)
        {
            CameraDragZoomController.StartDrag(pos);
        }

        UIHelper.ClearLastSelected();
        Debug.Log("移动画布 ---- BeginDrag  eventData.position： " + eventData.position + "    getPosition： " + pos);
    }

    /// <summary>
    /// In the drawing modes a drag only updates the preview from cursorPosition, which Update keeps
    /// current. Otherwise it pans the canvas.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
      
        if (viewMode != ViewMode._2D)
        {
            return;
        }

        if (eventData.IsMouseRightButton())
        {
            return;
        }

        if (drawMode == DrawMode.DrawRect)
        {
            TestDrawingRect();
            return;
        }

        if(drawMode == DrawMode.DrawFree)
        {
            TestWall2DTo();
            return;
        }
        var pos = GetPosition(eventData);
        if (isDragOnGrid)
        { 
            CameraDragZoomController.Drag(pos);
        }
    }
    /// <summary>
    /// Lets other code end a free stroke: the release point is treated as one more pointer-down
    /// before EndDraw.
    /// </summary>
    public void DrawFreeEndDrag(PointerEventData eventData)
    {
        if (drawMode == DrawMode.DrawFree)
        {      
            Handler2DPointerDown(eventData);
            Graphic2DHelper.Instance.EndDraw();
            return;
        }
    }
    /// <summary>
    /// In the drawing modes the release point acts as another pointer-down, placing the end corner,
    /// before the drawing ends. In Drag mode it finishes the pan.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (viewMode != ViewMode._2D)
        {
            return;
        }

     

        if (eventData.IsMouseRightButton())
        {
            return;
        }

        if (drawMode == DrawMode.DrawRect||drawMode == DrawMode.DrawFree)
        {
            var pos1 = GetPosition(eventData);
            Debug.Log("画户型 ---- EndDrag  eventData.position： " + eventData.position + "    getPosition： " + pos1);
            Handler2DPointerDown(eventData);
            Graphic2DHelper.Instance.EndDraw();
            return;
        }

        if (isDragOnGrid)
        {
            CameraDragZoomController.StopDrag(GetPosition(eventData));
        }
        UIHelper.ClearLastSelected();
    }
    public void OnScroll(PointerEventData eventData)
    {
        if (viewMode != ViewMode._2D)
        {
            return;
        }

        CameraDragZoomController.SetZoomDelta(eventData.scrollDelta);
    }

    public void OnDoublePointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Works in 3D view only and ignores clicks over UI. A click whose ray hits no 3D floor within
    /// 1000 units raises HIDE_TEXTURE_EDIT_PANEL.
    /// </summary>
    public void OnStickClickOn3D(Vector3 screenPos)
    {
        if (viewMode == ViewMode._3D)
        {
            if(CGTools.IsPointerOnUI())
            {
                return;
            }

            Vector3 pos = screenPos;
            RaycastHit rch3;

            if (!Physics.Raycast(threeDCamera.ScreenPointToRay(pos), out rch3, 1000f, PublicManager.Instance.layerMaskFloor3d))
            {
                AssignSys.Invoke("HIDE_TEXTURE_EDIT_PANEL", AssignSys.ACDT.Default, 3f);
            }
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Searches linearly and returns the first goods with this thumb, or null.
    /// </summary>
    public Goods FindGoodsBy(DragRotator thumb)
    {
        foreach (Goods good in listGoods)
        {
            if (good.Thumb == thumb)
            {
                return good;
            }
        }

        return null;
    }
    public Goods FindGoodsBy(GameObject goGoods)
    {
        foreach (Goods good in listGoods)
        {
            if (good.GoGoods == goGoods)
            {
                return good;
            }
        }

        return null;
    }
    /// <summary>
    /// Finishes a drag from the goods panel depending on the view. Any view other than _2D and _3D
    /// does nothing.
    /// </summary>
    public void OnGoodsDragEnd(PointerEventData eventData,model_goods data)
    {
        if (viewMode == ViewMode._2D)
        {
            GoodsDragEndOn2d(data, null);
        }
        else if (viewMode == ViewMode._3D)
        {
            GoodsDragEndOn3d();
        }
    }


    /// <summary>
    /// Places a dragged goods on the 2D plan and starts loading its model. With genCmd (a redo),
    /// the command's Goods and stored Pos2d are reused and no new command is pushed. Otherwise it
    /// uses the cursor point and records a CreateGoodsCommand.
    /// </summary>
    public void GoodsDragEndOn2d(model_goods data , CreateGoodsCommand genCmd = null)
    {
         Goods good = new Goods();
         if (genCmd != null)
         {
             good = genCmd.GenGoods;
         }
         good.data = data;
         Vector3 pos = GetCursorPosInDrawRect();

        if (genCmd != null)
        {
            pos = new Vector3(genCmd.Pos2d.x, genCmd.Pos2d.y, 0);
            Debug.Log("gen cmd...." + pos);
        }
         g2d.Create2DGoods(pos, Vector3.zero, good, () =>
         {

             // This local shadows the field, so this placeholder is positioned here but never
             // stored in temLoadingPrefab.
             GameObject temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

             LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
             thisLoading.Init(data);

             Graphic3DHelper.Instance.CreateGoods(data, good.Thumb.RectTran.anchoredPosition, good, listGoods, false,
                 (progrss) =>
                 {
                     thisLoading.ProcessInit(progrss);
                 });
             temSelectGoods = good;
             if (temLoadingPrefab != null)
             {
                 temLoadingPrefab.transform.position = good.pos3d;
             }

             good.RefreshStatus();
             good.Update2DTransformLayer();

             Graphic3DHelper.Instance.UpdateCameraPosition(listGoods);

             ClearDragStatus();

             if (genCmd == null)
             {
                 CreateGoodsCommand genCmd1 = new CreateGoodsCommand(good);
                 MyCommandStack.Instance.PutCommand(genCmd1);
             }
         });
    }
    /// <summary>
    /// Finalizes the goods started by BeginDragGoods, refreshing its thumb, its layer and the
    /// camera framing.
    /// </summary>
    public void GoodsDragEndOn3d()
    {
        if (temSelectGoods != null)
        {

            temSelectGoods.RefreshStatus();
            temSelectGoods.Update2DTransformLayer();
            Graphic3DHelper.Instance.UpdateCameraPosition(listGoods);

            ClearDragStatus();


            // Only the reference is dropped. By now the field may hold the placed model itself,
            // which must survive.
            if (temLoadingPrefab != null)
            {
                temLoadingPrefab = null;
            }
        }
      
    }
    /// <summary>
    /// Returns null for a null source.
    /// </summary>
    public GameObject InstantiateOBJ(GameObject originObj)
    {
        if (originObj == null)
            return null;
        // The copy is placed under originObj's parent.
        GameObject go = GameObject.Instantiate<GameObject>(originObj);
        go.transform.SetParent(originObj.transform.parent);
        // SetParent keeps the world pose by default, so the scale is reset to one in local space
        // afterwards.
        go.transform.localScale = Vector3.one;
        return go;
    }

    /// <summary>
    /// Moves an existing door or window along the wall nearest cursorPosition. It rotates the thumb
    /// to the wall, snaps it to the wall's closest point, moves the model, then rebuilds the 3D
    /// walls.
    /// </summary>
    public void OnWinDoorHoleDrag(PointerEventData eventData, Goods goods,model_goods data)
    {
        Wall2D wall2d = GetAdsorptionWall(Vector3.zero);
        if (wall2d != null)
        {
            Debug.Log("find wall");
            Wall wall = wall2d.mWall;

            if (wall == null)
                return;

            // Bearing walls refuse openings. The move is dropped with only a log entry.
            if (wall.isBearing)
            {
                Debug.Log("承重墙不能开孔！");
                return;
            }
            UIHelper.SetEulerAngles(goods.Thumb.transform, wall2d.startPoint, wall2d.endPoint);
            goods.Thumb.RectTran.anchoredPosition = this.GetWall2dClosetPoint(wall2d, GetCursorPosInDrawRect());
            goods.RefreshStatus();
            temSelectGoods = goods;

            goods.UpdateGoodPos(goods.Thumb.RectTran.anchoredPosition);
            goods.GoGoods.transform.eulerAngles = goods.Thumb.transform.eulerAngles;
            // The hole must leave the old wall before SetAdsorptionWall replaces onTheWall, and it
            // joins the new wall after.
            goods.onTheWall.mWall.RemoveHoles(goods.Thumb);
            goods.SetAdsorptionWall(wall2d);
            wall.AddHoles(goods.Thumb);
            OnUpdate3DWall();

            Graphic3DHelper.Instance.UpdateCameraPosition(listGoods);

            ClearDragStatus();
        }
    }

    /// <summary>
    /// Creates a new door or window at the cursor, or at the command's point on redo, if a wall
    /// lies within 80 units. A bearing wall or a missing wall ends the call without any message.
    /// </summary>
    public void OnWinDoorHoleDragEnd(model_goods data, CreateGoodsCommand genCmd = null)
    {
        Goods good = new Goods();
        if (genCmd != null)
        {
            good = genCmd.GenGoods;
        }
        good.data = data;
        Vector3 pos = GetCursorPosInDrawRect();
        if (genCmd != null)
        {
            pos = new Vector3(genCmd.Pos2d.x, genCmd.Pos2d.y, 0);
        }
        good.CalcAttachmentType();
        Wall2D wall2d = this.GetAdsorptionWall(pos);
        if (wall2d != null)
        {
            Debug.Log("find wall");
            Wall wall = wall2d.mWall;
            if (wall == null)
                return;

            if (wall.isBearing)
            {
                Debug.Log("承重墙不能开孔！");
                return;
            }
            good.SetData(data);
            g2d.Create2DGoods(pos, Vector3.zero, good, () =>
            {
                // The thumb is renamed to "<goods_id>_img".
                good.Thumb.RectTran.name = good.data.goods_id + "_img";
                UIHelper.SetEulerAngles(good.Thumb.transform, wall2d.startPoint, wall2d.endPoint);
                good.Thumb.RectTran.anchoredPosition = this.GetWall2dClosetPoint(wall2d, pos);
                good.onTheWall = wall2d;
                good.RefreshStatus();
                temSelectGoods = good;

                Graphic3DHelper.Instance.CreateGoods(data, good.Thumb.RectTran.anchoredPosition, good, listGoods, true, null,
                 () =>
                 {

                    // The hole is registered with the wall and listHoles only after the model
                    // exists, then the 3D walls are rebuilt.
                    AddListHole(good.Thumb, wall);

                     OnUpdate3DWall();
                 });
                Graphic3DHelper.Instance.UpdateCameraPosition(listGoods);

                ClearDragStatus();


                if (genCmd == null)
                {
                    CreateGoodsCommand genCmd1 = new CreateGoodsCommand(good);
                    MyCommandStack.Instance.PutCommand(genCmd1);
                }
            });
        }
     
    }

    /// <summary>
    /// The wall's AddHoles runs even when the thumb is already in listHoles. Only listHoles is kept
    /// free of duplicates.
    /// </summary>
    private void AddListHole(DragRotator dr, Wall w)
    {    
        w.AddHoles(dr);
        Debug.Log("addlist hole ..befored...."+listHoles.Count);
        if (listHoles.Contains(dr))
            return;
        listHoles.Add(dr);
        Debug.Log("addlist hole ..end...."+listHoles.Count);
    }
    private void GoodsDragAction(PointerEventData eventData)
    {

    }
    /// <summary>
    /// Rect mode: the first press starts a corner, and the next one completes the rectangle.
    /// Completion pushes a wall command and releases mHouseModel.
    /// </summary>
    public void Handler2DPointerDown(PointerEventData eventData)
    {
        if (drawMode == DrawMode.DrawRect)
        {
            if (mHouseModel == null)
                mHouseModel = ApartmentMgr.Instance.GetDrawHouseModel();
            var pos = GetPosition(eventData);
            if (pos != Vector3.one && g2d.lastCorner == null)
            {
                g2d.DrawStart(pos);
            }
            else
            {
                g2d.RectTo(pos,()=> 
                {
                    MyCommandStack.Instance.NewDrawWallCommand(mHouseModel);
                    mHouseModel = null;
                });
            }
        }

        if(DrawMode.DrawFree == drawMode)
        {
            if (mHouseModel == null)
                mHouseModel = ApartmentMgr.Instance.GetDrawHouseModel();
            // A locked target point, if set, replaces the pointer position. The cast from Vector2
            // gives it z 0.
            var pos = StaticValues.LockerPointDrawWallTo == StaticValues.NoPosition2D ? GetPosition(eventData) : (Vector3)StaticValues.LockerPointDrawWallTo;

            Debug.Log("pt...." + pos + "  " + g2d.lastCorner.ToStringSafe());
            if (pos != Vector3.one && g2d.lastCorner == null)
            {
                Debug.Log("===============draw start point=====================");
                g2d.DrawStart(pos);
            }
            else
            {
                Debug.Log("111111111111 draw  end  point ....111111111111111111111111111111");
                g2d.DrawWall2DTo(pos);
                // A free stroke ends after its second point, so each drag lays exactly one wall;
                // the lines below put the editor back in free drawing for the next one.
                StopCurrentDraw();
            }

            // This runs after both branches, so a first point also keeps DrawFree with the
            // 90-degree lock and hides floor2DParent.
            drawMode = DrawMode.DrawFree;
            StaticValues.DrawLockerTo90Deg = true;
            Graphic2DHelper.Instance.floor2DParent.SetActive(false);
        }
    }
    public void StopCurrentDraw()
    {
        JustEndDrawing();
        ChangeDrawModeTo(DrawMode.Drag);
    }
    /// <summary>
    /// DoubleClick must run while drawMode is still DrawFree, because it reads the mode before
    /// switching to Drag. EndDraw follows.
    /// </summary>
    public void JustEndDrawing()
    {
        DoubleClick();
        g2d.EndDraw();
    }



    public void OnPointerEnter(PointerEventData eventData)
    {
    }
    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void ShowCursor()
    {
    }

    /// <summary>
    /// Outside 2D every request becomes Drag. DrawRect takes effect only with canDrawRect;
    /// otherwise it falls back to DrawFree with the 90-degree lock. For example,
    /// ChangeDrawModeTo(DrawRect) with defaults leaves drawMode at DrawFree.
    /// </summary>
    public void ChangeDrawModeTo(DrawMode mode,bool needUpdate3D = false,bool canDrawRect = false)
    {
        if (viewMode != ViewMode._2D)
        {
            mode = DrawMode.Drag;
        }
        
        drawMode = mode;
        if (drawMode == DrawMode.DrawRect)
        {
            if (canDrawRect)
            {
                Graphic2DHelper.Instance.ShowDrawRect();
            }
            else
            {

                StaticValues.DrawLockerTo90Deg = true;
                drawMode = DrawMode.DrawFree;
            }
        }
        else if (drawMode == DrawMode.DrawFree)
        {
            StaticValues.DrawLockerTo90Deg = true;
            
        }
        else
        {
            g2d.HideDrawTester();
        }
    }
    /// <summary>
    /// Returns false with no side effects when the mode is unchanged. Otherwise it sets the mode
    /// and turns the UI raycaster on for _2D and _Decoration only.
    /// </summary>
    public bool ChangeViewModeTo(ViewMode mode)
    {
        if (viewMode == mode) return false;

          viewMode = mode;

        if (viewMode == ViewMode._2D || viewMode==ViewMode._Decoration)
        {
            raycaster.enabled = true;
        }
        else
        {
            ShowCursor();
            raycaster.enabled = false;
        }

        return true;
    }

    /// <summary>
    /// Finds the nearest wall, but returns it only if it is under 1 unit away. For example,
    /// distances 0.4 and 2.5 give the first wall; a nearest distance of 1.2 gives null.
    /// </summary>
    public Wall2D LookWall2DCloseTo(Vector2 position)
    {
        var closed = default(Wall2D);
        float mDis = 3000;
        foreach (var item in g2d.wall2Ds)
        {
            float dis = item.DistanceTo(position);
            if (dis < mDis)
            {
                mDis = dis;
                closed = item;
            }
        }
        if (mDis < 1f)
        {
            return closed;
        }
        return null;
    }

    /// <summary>
    /// Returns the first wall, in list order, whose IsCornerIn accepts the point.
    /// </summary>
    public Wall2D LookWall2D(Vector2 position)
    {
        foreach (var item in g2d.wall2Ds)
        {
            if (item.IsCornerIn(position))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Projects the XY of curPos onto the wall segment, clamped to its ends. For a wall
    /// (0,0)-(100,0), cursor (30,20) gives (30,0) and cursor (150,5) gives (100,0).
    /// </summary>
    public Vector2 GetWall2dClosetPoint(Wall2D w, Vector3 curPos)
    {
        var seg = new Segment2(w.startPoint, w.endPoint);
        Vector2 final;

        var seg_b = curPos.ToVector2XY();
        var disNumber = Distance.Point2Segment2(ref seg_b, ref seg, out final);//得到mouseOnCanvas 到墙壁的0.0,最下可以吸附到那个 点
        return final;
    }

    /// <summary>
    /// Vector3.zero means "use cursorPosition". The first wall in list order within 80 units wins,
    /// not the nearest one.
    /// </summary>
    public Wall2D GetAdsorptionWall(Vector3 curPos)
    {
        var pt = cursorPosition;
        if (curPos != Vector3.zero)
        {
            pt = curPos;

        }
        var walls = Graphic2DHelper.Instance.wall2Ds;
        foreach (var item in walls)
        {

            var seg = new Segment2(item.startPoint, item.endPoint);

            if (seg.DistanceTo(pt) < 80f)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Casts from the 2D camera on all layers within 1500 units. Only the nearest hit is checked,
    /// so a nearer non-Wall2D collider makes it return null.
    /// </summary>
    public Transform LockWall2D()
    {
        clickRay = twoDCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(clickRay, out hitInfo, 1500f))
        {

            if (hitInfo.collider != null && hitInfo.collider.gameObject.tag.Equals("Wall2D"))
            {
                return hitInfo.collider.transform;
            }
        }

        return null;
    }

    /// <summary>
    /// Walks the UI raycast results in their order and returns the first object tagged Wall2D.
    /// </summary>
    public Transform LookWall2D()
    {
        var rayResultLt = UIHelper.GetPointerOverUIObjects();
        int rayResultCount = rayResultLt.Count;
        Debug.Log("get pointer...result..count..." + rayResultCount);
        for (int i = 0; i < rayResultCount; i++)
        {
            GameObject go = rayResultLt[i].gameObject;
            Debug.Log("get pointer...result..ele name..." + go.tag + "   name..." + go.name);
            if (go.gameObject.tag.Equals("Wall2D"))
            {
                return go.transform;
            }
        }
        return null;
    }
    void TestWall2DTo()
    {
        g2d.TestWall2DTo(cursorPosition);
    }
    void TestDrawingRect()
    {
        g2d.TestRectTo(cursorPosition);
    }
    /// <summary>
    /// Vector3.one is returned as the invalid marker that the handlers compare against.
    /// </summary>
    public Vector3 GetPosition(PointerEventData data)
    {
        var invalidPos = Vector3.one;
        var pos = invalidPos;

            pos = UIHelper.GetPointInRectTransform(data, DrawPlane);

        return pos;
    }
    /// <summary>
    /// Resets everything for a new plan. It empties the goods, holes, prefab cache, order and drop
    /// points, clears the 2D helper and unloads unused assets. Unlike ClearAllGoods, it does not
    /// destroy the goods container children itself.
    /// </summary>
    public void Clear()
    {
        listGoods.Clear();
        listHoles.Clear();
        Draw2DEnd();
        g2d.Clear();
         dicKeyModelPrefab.Clear();
        Resources.UnloadUnusedAssets();


        if (orderGoodsList != null)
        {
            orderGoodsList.Clear();
        }
        orderData = null;
        if (dragPositionDic != null)
        {
		    dragPositionDic.Clear();
        }
    }
    /// <summary>
    /// Destroys every child of both the 2D and 3D goods containers and resets the goods
    /// bookkeeping. Walls and dragPositionDic are left alone.
    /// </summary>
    public void ClearAllGoods()
    {
        listGoods.Clear();
        listHoles.Clear();
        Draw2DEnd();
        CGTools.DestroyAllChildren(g2d.GoodsContainer);
        CGTools.DestroyAllChildren(Graphic3DHelper.Instance.goodsContainer);
        dicKeyModelPrefab.Clear();
        Resources.UnloadUnusedAssets();
        if (orderGoodsList != null)
        {
            orderGoodsList.Clear();
        }
        orderData = null;
    }
    /// <summary>
    /// With lastCorner null, the next drawing pointer-down takes the DrawStart branch.
    /// </summary>
    public void Draw2DEnd()
    {
        g2d.lastCorner = null;  
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
    }
    /// <summary>
    /// In free mode it closes the outline as an open room first and then records the wall command.
    /// It always ends in Drag mode.
    /// </summary>
    public override void DoubleClick()
    {
        if (drawMode == DrawMode.DrawFree)
        {

            g2d.DrawOpenedRoom();
        }
        if (drawMode == DrawMode.DrawFree)
        {
            MyCommandStack.Instance.NewDrawWallCommand(mHouseModel);
            mHouseModel = null;
        }
        ChangeDrawModeTo(DrawMode.Drag, true, false);
    }



    /// <summary>
    /// A thumb moved on the plan moves the model to the thumb's anchored position. Doors and
    /// windows also take its rotation. Goods without a model are skipped.
    /// </summary>
    void OnGoodsThumbMoved(Goods good)
    {
        GameObject go = good.GoGoods;
        if (go == null)
            return;
        bool isHole = false;
        if (good.IsHole())
        {
            isHole = true;
        }

        if (go != null)
        {
            good.Update3DGoodsByCanvasPosition(good.Thumb.RectTran.anchoredPosition);
            if (isHole)
            {
                good.Update3DGoodsRotationFromThumb();
            }
        }
    }

    /// <summary>
    /// A model moved in 3D moves its thumb. Moving ordinary goods refits every desktop item, and
    /// wall-attached goods are re-snapped to the wall.
    /// </summary>
    void OnGoods3DMoved(Goods good)
    {
        good.UpdateThumbPosition(good.GoGoods.transform.position);

        if (good != null && good.IsCommon)
        {
            UpdateDesktopGoodsPosition();
        }

        if (good != null && good.attachmentType == PlaceType.Wall)
        {
            good.Update3DGoodsByWorldPosition(good.GoGoods.transform.position);
        }
    }
    void OnGoodsThumbDoubleClick(RawImage img)
    {
    }


    void OnWallDoubleClick(Wall2D wall2d)
    {
    }

    /// <summary>
    /// Bound to the ReplaceGoods message. Material and hole resources repaint the selected surface
    /// with an undo step. Any other resource replaces the selected 3D goods. With no selection a
    /// prompt is shown.
    /// </summary>
    void ReplaceGoods(model_goods _goodsData)
    {

        if (ResUtil.IsMaterialTexture(_goodsData.place)||ResUtil.IsHole(_goodsData.place))
        {
            var go=  TransfromMgr.Instance.GetSelectObj;
            WallFloorEdit wall = null;
            if (go != null && go.GetComponent<WallFloorEdit>())
            {
                wall = go.GetComponent<WallFloorEdit>();
            }
            // A material needs a selected wall or floor, whose uuid the paint command keeps.
            if (wall == null)
            {
                MesMgr.Instance.CreateBt(new MesSet("提示", "请先选中物品，再操作"));
                return;
            }
    
            // Choosing the goods already on the surface does nothing.
            if(wall.model_Goods != null)
            {
                if (wall.model_Goods.goods_id == _goodsData.goods_id) 
                    return;
            }
            
            var oldmat = TransfromMgr.Instance.GetSelectObj.GetComponent<MeshRenderer>().material;
            var matc = new MatC(wall.uuid, oldmat, wall.model_Goods, false);
            Graphic3DHelper.Instance.SetTextureAsync(TransfromMgr.Instance.GetSelectObj, _goodsData, (mat) =>
            {
                wall.model_Goods = _goodsData;
                if (!oldmat.name.Contains("model_goods"))
                {
                    matc.isStart = true;
                }
                MyCommandStack.Instance.AddCommand_MatC(matc, new MatC(wall.uuid, mat, _goodsData, false));
            }, true);
        }
        else if (TransfromMgr.Instance.select3d != null && TransfromMgr.Instance.select3d.goods != null)
        {
                var oldGoods = TransfromMgr.Instance.select3d.goods;
                // The replace command is recorded only once the new goods exists, with the pose
                // read at that moment.
                ReplaceGoods(_goodsData, oldGoods, (goods) => {
                    MyCommandStack.Instance.AddCommand_ReplaceG(oldGoods, goods, new ReplaceMes( TransfromMgr.Instance.SelfGameObject.transform.position,TransfromMgr.Instance.GetSelectObj.transform.rotation));
                });
        }
        else
        {
            MesMgr.Instance.CreateBt(new MesSet("提示", "请先选中物品，再操作"));
        }
    }

    /// <summary>
    /// Swaps replaceGoods for a new model at the selected object's pose. replaceMes overrides that
    /// pose and newgoods supplies the Goods object. action receives the new goods before the old
    /// one is deleted and the new one selected.
    /// </summary>
    public void ReplaceGoods(model_goods modelGoods , Goods replaceGoods = null, System.Action<Goods> action = null, Goods newgoods = null, ReplaceMes replaceMes = null)
    {
        if (modelGoods == null||replaceGoods == null)
        {
            MesMgr.Instance.CreateBt(new MesSet("提示", "请先选中物品，再操作"));
            return;
        }

        Goods goods = new Goods();
        if (newgoods != null)
        {
            goods = newgoods;
        }

        Vector3 pos1 = TransfromMgr.Instance.SelfGameObject.transform.position;
        Quaternion rot1 = TransfromMgr.Instance.GetSelectObj.transform.rotation;

        if(replaceMes != null)
        {
            pos1 = replaceMes.pos;
            rot1 = replaceMes.rot;
        }

        try
        {
            goods.data = modelGoods;
            goods.pos3d = pos1;
            temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

            LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
            temLoadingPrefab.transform.position = pos1;
            temLoadingPrefab.transform.rotation = rot1;
            thisLoading.Init(goods.data);
            g2d.Create2DGoods(pos1, rot1.eulerAngles, goods, () =>
            {
            });

            Graphic3DHelper.Instance.CreateGoods(modelGoods,
                (progrss) =>
                {
                    thisLoading.RefreshLoading(progrss);
                },
                (prefab) =>
                {
                    if (prefab == null)
                        return;
                    goods.GoGoods = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, goods);
                    listGoods.Add(goods);
                    goods.RefreshStatus();

                    goods.Update2DTransformLayer();
                    var pt = goods.Update3DGoodsByWorldPosition(goods.pos3d);
                    goods.UpdateThumbRotationFrom3DGoods(pt);
                    // The rotation is reapplied after the position sync, which could otherwise
                    // leave a different rotation.
                    goods.GoGoods.transform.localRotation = rot1;
                    if (action != null)
                    {
                        action(goods);
                    }
                    Destroy(temLoadingPrefab);
                    // This class subscribes OnGoodsDelete to DeleteSelectGoods, so the old goods
                    // goes through that cleanup.
                    AssignSys.Invoke<Goods>("DeleteSelectGoods", replaceGoods,AssignSys.ACDT.Default, 3);
                    TransfromMgr.Instance.SelectObj(goods.uuid);
                });
        } catch
        {
            Debug.LogError("Not repalce!");
        }
    }

    /// <summary>
    /// Matches by reference, destroys the thumb and model and marks the goods deleted. Only then
    /// does it detach the hole and remove the goods from listGoods.
    /// </summary>
    void OnGoodsDelete(Goods target)
    {
        Goods temByTarget = null;
        foreach (var item in listGoods)
        {
            if (item == target)
            {
                CGTools.Destroy(item.Thumb.gameObject);
                CGTools.Destroy(item.GoGoods);
                item.isDeleted = true;
                temByTarget = item;
            }
        }
        // Removal happens after the loop because changing a List while a foreach enumerates it
        // throws InvalidOperationException.
        if (temByTarget != null)
        {
            RemoveDoorOrWin(temByTarget.Thumb);
            listGoods.Remove(temByTarget);
            AssignSys.Invoke("CLEAR_LAST_TRANSFORMGIZMOS", AssignSys.ACDT.Default, 3f);
            if (temByTarget.IsHole())
            {
                ApartmentMgr.Instance.UpdateStatus();
            }
        }
    }

    /// <summary>
    /// Scans the whole list without stopping, so if several thumbs refer to the goods the last one
    /// is returned.
    /// </summary>
    public DragRotator FindDoorOrWin2D(Goods goods)
    {
        DragRotator temGoods = null;
        foreach (var item in listHoles)
        {
            Debug.Log(item.RefGoods.attachmentType+"...");
            if (item.RefGoods == goods)
            {
                temGoods = item;
            }
        }

        return temGoods;
    }

    void GetDragCanvasPicCallback(Texture2D tex)
    {
        if (tex == null)
        {
            tex = dragTd as Texture2D;
        }
        ChangeDrawModeTo(DrawMode.Drag, false, false);
        Set2DInDraging();
        Set2DGoodsData(tex);
    }


    /// <summary>
    /// CursorManager finishes its drag first, then painting is tried at the mouse position.
    /// </summary>
    public void OnDragGoodsTextureEnd()
    {
        CursorManager.Instance.GoodsTextureOnEndDrag(Input.mousePosition);
        CreateObjectTexture();
    }
    public void OnDragGoodsEnd()
    {

  
        // The drop point is stored once per uuid. BeginDragGoods's model callback uses and removes
        // it when the model arrives after the drop.
        if (dragPositionDic != null && temSelectGoods !=null && !dragPositionDic.ContainsKey(temSelectGoods.uuid))
        {
		  dragPositionDic.Add(temSelectGoods.uuid, cursor3D.position);
		}
		
        Refresh2DPosBy3dPos(temSelectGoods);
        Clear3DCursorTemp();
        ResetGoods2Contanier();
        // A model that stands already is an undo step now; one still loading becomes one where it lands.
        if (temSelectGoods != null && temSelectGoods.GoGoods != null)
            AddCreateGoodsCommand(temSelectGoods);
    }

    /// <summary>Records a goods that a drop or a copy put into the room, with the pose it stands in.</summary>
    void AddCreateGoodsCommand(Goods g)
    {
        // SetTransState runs before AddCommand_CreateGoods, so the recorded command sees the state
        // present at that moment.
        g.DragRotator.SetTransState();
        MyCommandStack.Instance.AddCommand_CreateGoods(g);
    }
    /// <summary>
    /// Places the thumb at the canvas point derived from pos3d. Null goods or null thumbs are
    /// ignored.
    /// </summary>
    public void Refresh2DPosBy3dPos(Goods g)
    {
        if (g != null && g.Thumb != null)
        {
            g.Thumb.gameObject.transform.GetComponent<RectTransform>().anchoredPosition = g.pos3d.ToCanvas2dByVector3D();
            Debug.Log("刷新二维得位置。。。");
        }
    }
    /// <summary>
    /// Does nothing until cursor3D is assigned.
    /// </summary>
    public void GoodsTrans(TransState ts)
    {
        if (cursor3D != null)
        {
            TransfromMgr.Instance.Refresh3DGoodsTrans(ts);

            TransfromMgr.Instance.select3d.SetTransState();
        }
  
    }
    public void Refresh3dPosBy2DPos()
    {
        if (temSelectGoods != null)
        {
            temSelectGoods.GoGoods.transform.localPosition = GetCursorPosInDrawRect().ToVector3DByCanvas2D();
        }
    }
    /// <summary>
    /// Moves cursor3D and the selected goods to the ground hit under the mouse, within 500 units. A
    /// miss leaves both where they are.
    /// </summary>
    public void OnDragGoods()
    {
        if (temSelectGoods == null)
        {
            return;
        }

        clickRay = threeDCamera.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(clickRay, out hitInfo, 500f, PublicManager.Instance.layerMaskGround))
        {
            cursor3D.position = hitInfo.point;
            temSelectGoods.Update3DGoodsByWorldPosition(hitInfo.point);
        }
    }
    /// <summary>
    /// Moves every DragRotator3D under cursor3D back into the object named GoodsContainer, which is
    /// looked up by name on each iteration.
    /// </summary>
    public void ResetGoods2Contanier()
    {
        TransfromMgr.Instance.ClearHighGlow();
        var list = cursor3D.GetComponentsInChildren<DragRotator3D>();
        foreach (var item in list)
        {
            item.transform.SetParent(GameObject.Find("GoodsContainer").transform);
        }
    }

    /// <summary>
    /// Loads the material or texture and shows the goods image as the drag cursor. When cursorUrl
    /// is invalid it falls back to data.images.
    /// </summary>
    public void BeginDragTexture(model_goods data, string cursorUrl, bool nativeSize = false, bool isTex = false)
    {

        TransfromMgr.Instance.ClearHighGlow();

        Graphic3DHelper.Instance.GetTexturesOrMat(data, isTex);

        if (!cursorUrl.IsValid())
        {
            cursorUrl = data.images;
        }

        // Stopping the previous task keeps an older, slower image from replacing the current
        // cursor.
        if (loadImageTask != null)
            loadImageTask.Stop();

        loadImageTask = new TaskX(ImageLoad.LoadImageIE(UTool.Directory_Goods, data.goods_id.ToString(), cursorUrl,
           (tex) =>
           {
               if (tex == null)
               {
                   tex = dragTd as Texture2D;
               }

               ChangeDrawModeTo(DrawMode.Drag, false, false);
               CursorManager.Instance.InitDragGoodsTexture(tex, nativeSize);

           }, true), true);
    }

    /// <summary>
    /// Shared by both Begin methods, so starting one stops a load the other began.
    /// </summary>
    TaskX loadImageTask;
    /// <summary>
    /// In 2D, the goods image becomes the drag cursor, with camera_images preferred over images. In
    /// 3D, it creates the goods at once with a timestamp uuid, a placeholder riding on cursor3D and
    /// a thumb, then loads the model.
    /// </summary>
    public void BeginDragGoods(model_goods data)
    {
        TransfromMgr.Instance.ClearHighGlow();

        mResModel = data;
        if (viewMode == ViewMode._2D)
        {
            if (mResModel != null)
            {
                var t = mResModel.camera_images;
                if (!t.IsValid())
                {
                    t = data.images;
                }
                if (loadImageTask != null)
                    loadImageTask.Stop();

                loadImageTask = new TaskX(ImageLoad.LoadImageIE(UTool.Directory_Goods, mResModel.goods_id.ToString(), t,
                    (tex) =>
               {
                   GetDragCanvasPicCallback(tex);

               }, true),true);
            }
        }
        else if (ViewMode._3D == viewMode)
        {
            string uuid = UTool.GetTimeStamp(false).ToString();
            temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);

            LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
            thisLoading.transform.SetParent(cursor3D);
            thisLoading.transform.localPosition = Vector3.zero;

            thisLoading.Init(data, uuid);

            Goods good = new Goods();
            good.data = data;
            good.uuid = uuid;
            g2d.Create2DGoods(GetCursorPosInDrawRect(), Vector3.zero, good, () =>
            {
            });
            temSelectGoods = good;
            Graphic3DHelper.Instance.CreateGoods(data,
                 (progrss) =>
                 {
                     thisLoading.ProcessInit(progrss);
                 },
                 (prefab) =>
                 {
                     if (prefab == null)
                         return;
                     temLoadingPrefab = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, good);
                     good.GoGoods = temLoadingPrefab;

                     // If the drag is still going, the model rides the cursor. If the drop already
                     // happened, it is placed at the recorded drop point and recorded as a create
                     // step here.
                     if (isDragGoods)
                     {
                         good.GoGoods.transform.SetParent(cursor3D);

                         good.GoGoods.transform.localPosition = Vector3.zero;
                     }
                     else
                     {
                         good.GoGoods.transform.SetParent(Graphic3DHelper.Instance.goodsContainer);
						 if(dragPositionDic.ContainsKey(uuid))
						 {
						     good.GoGoods.transform.position = dragPositionDic[uuid];
						     dragPositionDic.Remove(uuid);
						 }
						 AddCreateGoodsCommand(good);

                     }
                     listGoods.Add(good);
                     good.RefreshStatus();

                     good.Update2DTransformLayer();
                 }
                 );
        }
    }
    /// <summary>
    /// Rebuilds a previously removed goods for undo or redo, reusing the given Goods and its uuid,
    /// at world point v3. With b set, it selects the goods when ready.
    /// </summary>
    public void CreateUndoGoods(Goods data, Vector3 v3,bool  b = false)
    {
        temLoadingPrefab = (GameObject)GameObject.Instantiate(loadingPrefab);

        LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
        thisLoading.transform.SetParent(Graphic3DHelper.Instance.goodsContainer);
        thisLoading.transform.localPosition = v3;

        thisLoading.Init(data.data, data.data.uuid);
        isDragGoodsIn3DWorld = true;

        g2d.Create2DGoods(GetCursorPosInDrawRect(), Vector3.zero, data, () =>
        {
        });
        temSelectGoods = data;
        Graphic3DHelper.Instance.CreateGoods(data.data,
             (progrss) =>
         {
             thisLoading.ProcessInit(progrss);
         },
             (prefab) =>
             {
                 if (prefab == null)
                     return;
                 temLoadingPrefab = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, data);
                 data.GoGoods = temLoadingPrefab;
                 data.GoGoods.transform.SetParent(Graphic3DHelper.Instance.goodsContainer);
                 data.GoGoods.transform.position = v3;
                 listGoods.Add(data);
                 data.RefreshStatus();

                 data.Update2DTransformLayer();
                 if (b)
                     TransfromMgr.Instance.SelectObj(data.uuid);
             }
             );
    }

    /// <summary>
    /// Returns the first goods with this uuid, or null.
    /// </summary>
    public Goods GetGoods(string uuid)
    {
        return listGoods.Find(a => a.uuid == uuid);
    }

    public Goods GetGoodsByDR3Duuid(string uuid)
    {
        return listGoods.Find(a => a.DragRotator.uuid == uuid);
    }


    public void Set2DGoodsData(Texture texture)
    {
        CursorManager.Instance.SetCursorGoodsTexture(texture);
    }

    /// <summary>
    /// ApartmentMgr is told to remove the opening even when the thumb was not in listHoles.
    /// </summary>
    private void RemoveDoorOrWin(DragRotator drag)
    {
        if (listHoles.Contains(drag))
        {
            listHoles.Remove(drag);
        }
        ApartmentMgr.Instance.RemoveDoorOrWin(drag);

    }

    public void ClearHouseModelImage()
    {
    }

    void OnApartmentMapChoose(Texture texture, float ratio)
    {

    }
    void ChangeTransformOperation(TransformOperation transOp)
    {
    }
    /// <summary>
    /// Adds one unit per call, keyed by goods_id. The price comes from the first add. For example,
    /// adding ids 7, 7, 9 gives 7×2 and 9×1.
    /// </summary>
    private void AddGoodsToOrder(model_goods modelGoods)
    {
        if (orderData == null)
        {
            orderData = new model_order();
            orderData.uuid = UTool.GetTimeStamp(false).ToString();
        }
        if (orderGoodsList == null)
        {
            orderGoodsList = new List<model_order_goods>();
        }
        bool isAdding = false;
        foreach (var item in orderGoodsList)
        {
            if (item.goods_id == modelGoods.goods_id)
            {
                item.count+=1;
                isAdding = true;
            }
        }
        if (!isAdding)
        {
            model_order_goods temGoods = new model_order_goods();
            temGoods.count = 1;
            temGoods.goods_id = modelGoods.goods_id;
            temGoods.price = modelGoods.sell_price;
            orderGoodsList.Add(temGoods);
        }
    }
    /// <summary>
    /// Registers 13 message handlers, each removed again in OnDisable. The ReplaceGoods binding
    /// resolves to the one-parameter overload, because method-group conversion ignores optional
    /// parameters.
    /// </summary>
    public void OnEnable()
    {
        instance = this;
        AssignSys.AddAss("CLEAR_GRAPHIC", Clear);
        AssignSys.AddAss("MessengeType.CLEAR_ALL_GOODS", ClearAllGoods);
        AssignSys.AddAss("MessengeType.UPDATE_WALL", OnUpdate3DWall);
        AssignSys.AddAss<Goods>("GOODS_3DOBJECT_MOVED", OnGoods3DMoved);
        AssignSys.AddAss<Goods>("GOODS_THUMB_MOVED", OnGoodsThumbMoved);
        AssignSys.AddAss<RawImage>("GOODS_THUMB_DOUBLECLICK", OnGoodsThumbDoubleClick);
        AssignSys.AddAss<Texture, float>("APARTMENT_MAP_CHOOSE", OnApartmentMapChoose);
        AssignSys.AddAss<Wall2D>("WALL_DOUBLECLICK", OnWallDoubleClick);
        AssignSys.AddAss<TransformOperation>("CameraControlByTransformOperation", ChangeTransformOperation);
        AssignSys.AddAss<Goods>("DeleteSelectGoods", OnGoodsDelete);  
        AssignSys.AddAss<model_goods>("ReplaceGoods", ReplaceGoods);  
        AssignSys.AddAss<model_goods>("AddGoodsToOrder", AddGoodsToOrder);
        AssignSys.AddAss("DuplicationGoods", DuplicationGoods);

      



    }

    /// <summary>
    /// Copies the selected goods with a random offset of up to ±1.2 on x and z. For example, origin
    /// (2,0,3) with rolls 0.5 and -1 gives (2.5,0,2). The copy takes the original's local rotation
    /// and is recorded as a create step.
    /// </summary>
    public void DuplicationGoods()
    {
        if(TransfromMgr.Instance.select3d == null || TransfromMgr.Instance.select3d.goods == null)
        {
            return;
        }
        Goods originGoods = TransfromMgr.Instance.select3d.goods;
        Goods goods = new Goods();
        goods.data = originGoods.data;

        Vector3 offsetPos = originGoods.pos3d + new Vector3(UnityEngine.Random.Range(-1.2f, 1.2f), 0, UnityEngine.Random.Range(-1.2f, 1.2f));

        goods.pos3d = offsetPos;
        temLoadingPrefab = (GameObject)Instantiate(loadingPrefab);
        LoadingGoods thisLoading = temLoadingPrefab.GetComponent<LoadingGoods>();
        thisLoading.transform.position = offsetPos;
        thisLoading.Init(goods.data);

        g2d.Create2DGoods(offsetPos, originGoods.GoGoods.transform.localEulerAngles, goods, () =>
        {
        });
        Graphic3DHelper.Instance.CreateGoods(originGoods.data,
            (progrss) =>
            {
                thisLoading.ProcessInit(progrss);
            },
            (prefab) =>
            {
                if (prefab == null)
                    return;
                goods.GoGoods = Graphic3DHelper.Instance.InstantiateFromPrefab(prefab, goods);

                listGoods.Add(goods);
                goods.RefreshStatus();

                goods.Update2DTransformLayer();
                var pt = goods.Update3DGoodsByWorldPosition(goods.pos3d);
                goods.UpdateThumbRotationFrom3DGoods(pt);

                goods.GoGoods.transform.localPosition = goods.pos3d;
                goods.GoGoods.transform.localRotation = originGoods.GoGoods.transform.localRotation;
                AddCreateGoodsCommand(goods);
            }
         );
    }




    /// <summary>
    /// Clears the singleton and removes the same 13 subscriptions, so a disabled instance no longer
    /// receives messages.
    /// </summary>
    public void OnDisable()
    {
        instance = null;
        AssignSys.RemoveAt("CLEAR_GRAPHIC", Clear);
        AssignSys.RemoveAt("MessengeType.CLEAR_ALL_GOODS", ClearAllGoods);
        AssignSys.RemoveAt("MessengeType.UPDATE_WALL", OnUpdate3DWall);
        AssignSys.RemoveAt<Goods>("GOODS_3DOBJECT_MOVED", OnGoods3DMoved);
        AssignSys.RemoveAt<Goods>("GOODS_THUMB_MOVED", OnGoodsThumbMoved);
        AssignSys.RemoveAt<RawImage>("GOODS_THUMB_DOUBLECLICK", OnGoodsThumbDoubleClick);
        AssignSys.RemoveAt<Texture, float>("APARTMENT_MAP_CHOOSE", OnApartmentMapChoose);
        AssignSys.RemoveAt<Wall2D>("WALL_DOUBLECLICK", OnWallDoubleClick);
        AssignSys.RemoveAt<TransformOperation>("CameraControlByTransformOperation", ChangeTransformOperation);

        AssignSys.RemoveAt<Goods>("DeleteSelectGoods", OnGoodsDelete);     
        AssignSys.RemoveAt<model_goods>("ReplaceGoods", ReplaceGoods);
        AssignSys.RemoveAt<model_goods>("AddGoodsToOrder", AddGoodsToOrder);
        AssignSys.RemoveAt("DuplicationGoods", DuplicationGoods);
    }
}
