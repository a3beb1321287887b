/*
 * Coordinates two display modes and keeps a pool of placed goods objects. In the fake AR mode,
 * objects sit over a webcam feed seen through the fake AR prefab's camera. In the real AR mode, an
 * AR Foundation session camera is used instead. Start builds the pool and the fake AR instance,
 * waiting until MT_Camera reports the webcam opened, and ArOc then opens or tears down the fake
 * view. OpenRealAr and CloseRealAr return early until CheckRealAr has set isSupportAr. PutObj
 * rate-limits requests, finds a source object (pooled, supplied or downloaded), and AddToPool
 * instantiates a copy under goodsPoolT, while static selection state drives the move, rotate,
 * scale and glow helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;

public enum ARState
{
    move,
    rotate,
    scale
}
public class ARMgr : X_SingletonMonoBehaviour<ARMgr>
{
    public GameObject ar_falseObj;//假ar创建出来的预制体  (根据手机情况切换真ar或假ar)
    public GameObject ar_trueObj;//真ar创建出来的预制体  (根据手机情况切换真ar或假ar)
    
    private AR_False ar_false; //假ar创建出来的物体
    private AR_True ar_true; //真ar创建出来的物体
    private Camera cam;
    
    /// <summary>
    /// Set by OpenFalseAr and OpenRealAr; MT_Camera.OnEnable reads it to skip starting the webcam
    /// while real AR is active.
    /// </summary>
    public static bool isRealAr = false;
    /// <summary>
    /// Set by MT_Camera.CallCamera even when webcam authorization is refused; OpenFalseArIE polls
    /// it.
    /// </summary>
    public static bool isOpenedCam = false; //已经打开了摄像头
    /// <summary>
    /// Caches the availability check: once true, CheckRealArIE skips the check and only runs its
    /// callback.
    /// </summary>
    public static bool isSupportArChcked = false;
    /// <summary>
    /// Gate for OpenRealAr and CloseRealAr; true only when the check found the session
    /// initializing, tracking or ready.
    /// </summary>
    public static bool isSupportAr = false;
    public static bool isOpenedRealAr = false;
    public static bool isSingleAr = false;
    /// <summary>
    /// Setting false empties the pool, returns to the fake camera without restarting its webcam,
    /// touch control or light, and hides the fake AR object; setting true opens the fake view. The
    /// setter acts even when the value is unchanged.
    /// </summary>
    public bool ArOc
    {
        get
        {
            return _aroc;
        }
        set
        {
            _aroc = value;
            if(_aroc == false)
            {
                Clear();
                CloseRealAr(false);
                if(ar_false)ar_false.gameObject.SetActive(false);
            }
            else
            {
                OpenFalseAr();
            }
        }
    }
    private bool _aroc;
    /// <summary>
    /// Keyed by the creation timestamp id, not by goods id, so one goods item can have several
    /// instances here.
    /// </summary>
    private static Dictionary<long, GameObject> goodsPool = null;//<goodsid, ARobj>
    public static Transform goodsPoolT=null;//对objPool的引用 ，用来给物体做父节点 
    public static Transform arRgT;//对ar的穿衣衣柜的引用
    public static model_goods currGoods = null;
    /// <summary>
    /// Resolves the selected instance through currGoodsObjId; gives null when nothing is selected
    /// (-1) or that id is no longer pooled.
    /// </summary>
    public static GameObject currGoodsObj{
            get{
                if (goodsPool.ContainsKey(currGoodsObjId))
                    return goodsPool[currGoodsObjId];
                else
                    return null;
            }
            set{}
        }
    static Vector3 centerPos = Vector3.zero;//真ar中选中物体的位置
    static Vector3 hitPos = Vector3.zero;
    static Quaternion rotation = Quaternion.identity;//真ar中选物体的旋转
    static long currGoodsObjId = -1; //当前选中物体的id
    /// <summary>
    /// Id given to the next instance AddToPool creates; both CreateGoods entry points set it before
    /// adding.
    /// </summary>
    static long currCreateObjId = -1;

    public static bool isCreated=false;//是否生成物体
    public static bool isPuting = false;//是否正在显示物体 （刷新）
    public static bool isShowGlow = true;//是否显示批量高亮
    public static bool isTouchScale = false;//是否触控缩放
    public bool open = false;
    public static ARState arState = ARState.move;
    private static float creatTime = 0; //创建物体时间，限制不能频繁点击

    private void OnEnable()
    { 
        QualitySettings.antiAliasing = 0;
    }

    private void OnDisable()
    {
        QualitySettings.antiAliasing = 11;
    }

    // 初始化物体池并创建假ar
    async void Start()
    {
        // The pool must exist before currGoodsObj, Clear or AddToPool run, as they use it without
        // a null check.
        goodsPool = new Dictionary<long, GameObject>();
        await OpenFalseArIE();
        await new WaitForSeconds(0.001f);
    }

    /// <summary>
    /// Creates the fake AR instance if needed and publishes its goods parent. MT_Camera sits on
    /// that same object, so this waits frame by frame until isOpenedCam is set, then hides the
    /// instance until ArOc turns it on.
    /// </summary>
    IEnumerator OpenFalseArIE()
    {
        yield return 0;
        if(!ar_false)
        {
            ar_false = Instantiate(ar_falseObj,transform).GetComponent<AR_False>();
        }
        goodsPoolT = ar_false.goodsPoolT;
        while(!isOpenedCam){yield return 0;}//等待摄像头打开
        ar_false.gameObject.SetActive(false);
        StopCoroutine(OpenFalseArIE());
    }
    // 打开假ar
    async void OpenFalseAr()
    {
        isRealAr = false;
        if (!ar_false)
        {
            ar_false = Instantiate(ar_falseObj, transform).GetComponent<AR_False>();
        }
        ar_false.gameObject.SetActive(true);
        arRgT = ar_false.arRgT;
        cam = ar_false.cam;
        ar_false.arlight.GetComponent<LightRot>().enabled = true;
        ar_false.arlight.GetComponent<LightRot>().SetCam(cam.transform, 60);
        ar_false.GetSmsw().canOperate = true;
        await new WaitForSeconds(0.01f);
    }
    /// <summary>
    /// 打开真ar
    /// </summary>
    public void OpenRealAr()
    {     
        
        // Does nothing until CheckRealAr has found AR support.
        if(!isSupportAr)
            return;
        if(ar_true == null)
            ar_true = Instantiate(ar_trueObj,transform).GetComponent<AR_True>();
        isRealAr = true;
        // The fake AR object stays active for its wardrobe and light; only its camera is switched
        // off in favour of the AR session camera.
        ar_false.gameObject.SetActive(true);
        ar_true.gameObject.SetActive(true);
        ar_false.cam.gameObject.SetActive(false);
        ar_true.SetTrans();
        cam = ar_true.cam;
        Vector3 v3 = ar_false.cam.transform.localPosition;
        // Places the wardrobe at the fake camera's local position with y negated, turned 180°
        // about y; e.g. a camera at (0, 1.5, -2) gives (0, -1.5, -2).
        arRgT.SetPositionAndRotation(new Vector3( v3.x, -v3.y ,v3.z), Quaternion.Euler(0, 180, 0));
        // Stops and drops the webcam texture, so the next OnCam(true) has to open the device
        // again.
        ar_false.GetComponent<MT_Camera>().OnCam(false, true);
        ar_false.GetSmsw().canOperate = false;
        ar_false.arlight.GetComponent<LightRot>().enabled = false;
        ar_false.arlight.GetComponent<LightRot>().SetCam(cam.transform, 120);
    }

    /// <summary>
    /// With isAr_falseOpen false, as ArOc passes, the fake camera object is restored but the
    /// webcam, touch control and light rotation stay off.
    /// </summary>
    public void CloseRealAr(bool isAr_falseOpen=true)
    {
        if(!isSupportAr)
            return;
        // The wardrobe is moved back under the fake AR object before it is reset.
        arRgT.parent = ar_false.transform;
        arRgT.Reset();
        ar_false.cam.gameObject.SetActive(true);
        cam = ar_false.cam;
        if(ar_true)
            ar_true.gameObject.SetActive(false);
        if(isAr_falseOpen)
        {
            ar_false.GetComponent<MT_Camera>().OnCam(true, false);
            ar_false.GetSmsw().canOperate = true;
            ar_false.arlight.GetComponent<LightRot>().enabled = true;
            ar_false.arlight.GetComponent<LightRot>().SetCam(cam.transform, 60);
        }
    }
    /// <summary>
    /// Hides the real AR instance and resumes or reopens the webcam; unlike CloseRealAr it leaves
    /// the active camera, wardrobe and controls as they are.
    /// </summary>
    public void DelRealArObj()
    {
        if(ar_true)
            ar_true.gameObject.SetActive(false);
        ar_false.GetComponent<MT_Camera>().OnCam(true, false);
    }
    /// <summary>
    /// Fire-and-forget wrapper; act runs when the check finishes, or at once without a new check if
    /// one was already done.
    /// </summary>
    public async void CheckRealAr(bool isDel=true,Action act=null)
    {
        await CheckRealArIE(isDel, act);
    }

    /// <summary>
    /// 检测设备是否可以调用真AR摄像头 并且关闭不然摄像头没关始终黑屏
    /// </summary>
    /// <param name="isDel">是否摧毁创建物体</param>
    /// <returns></returns>
    IEnumerator CheckRealArIE(bool isDel,Action act)
    {
        if (isSupportArChcked)
        {
            act?.Invoke();
            yield return 0;
            yield break;
        }        
       
        // The webcam is stopped and its texture dropped before the AR session object is enabled;
        // ar_true is created on first use.
        if (ar_false)
            ar_false.GetComponent<MT_Camera>().OnCam(false, true);
        if (ar_true == null)
            ar_true = Instantiate(ar_trueObj, transform).GetComponent<AR_True>();
        ar_true.gameObject.SetActive(true);
        yield return 0;
        // Waits for the availability check, then reads the result from the static session state.
        yield return ARSession.CheckAvailability();
        switch(ARSession.state)
        {
            case ARSessionState.SessionInitializing:
            case ARSessionState.SessionTracking:
            case ARSessionState.Ready:
                isSupportAr = true;
                break;
            // Any other state, such as Unsupported or NeedsInstall, counts as no support.
            default:
                isSupportAr = false;
                break;
        }
        isSupportArChcked = true;
        // With isDel the AR object is hidden again after the check; the webcam is not restarted
        // here.
        if(isDel)
            ar_true.gameObject.SetActive(false);
        act?.Invoke();
        yield return 0;
        StopCoroutine(CheckRealArIE(isDel, act));
    }
    /// <summary>
    /// 重置镜头位置
    /// </summary>
    public void SetSMSWCamTrans()
    {
        if(ar_false)
        {
            Vector4 v4 = ResourceViewerMgr.Instance.GetOrign();
            ar_false.GetSmsw().ResetToOrign(v4.x, v4.y, v4.z, v4.w);
        }
    }
    /// <summary>
    /// 设置摄像机镜头区域范围
    /// </summary>
    public void SetArea(Vector4 v4)
    {
        if(ar_false)  ar_false.GetSmsw().SetRect(v4);
    }
    public void SetCanArea(bool b)
    {
        if(ar_false)  ar_false.GetSmsw().canArea = b;
    }
    public void SH_FixPos(bool b)
    {
        if(ar_false)
        {
            ar_false.SH_FixPos(b);
        }
    }
    /// <summary>
    /// 创建物体
    /// </summary>
    /// <param name="data"></param>
    public void CreateGoods(model_goods data,GameObject obj, Action act=null)
    {
        // The timestamp becomes both the pool key and the ARGoods id of the copy that AddToPool
        // makes from obj.
        currCreateObjId = RectTool.GetTimeStamp(true);
        currGoods = data;
        AddToPool(currGoods.goods_id.ToString(), obj, act);
    }
    
    /// <summary>
    /// The one-parameter lambda binds this call to the overload with progress and GameObject
    /// callbacks, passing no progress callback. A null result ends with act alone; otherwise the
    /// found object is copied into the pool.
    /// </summary>
    private void CreateGoods(Action act=null)
    {
        currCreateObjId = RectTool.GetTimeStamp(true);
        CreateGoods(currGoods, null,(go)=> {
            if (go == null) { act?.Invoke(); return; }
            AddToPool(currGoods.goods_id.ToString(), go, act);
        });
    }
    
    TaskX loadObjTask;//不用协程异步了，不好判断取消创建了
    //*    （第一）：本地有了     直接生成
    //*    （第二）：本地没有     网络请求     
    GameObject currObj;//选中加载物体

    // 摄像头上模型的生成
    private void CreateGoods(model_goods data,Action<float> processCallback,Action<GameObject> act)
    {
        // A pooled instance of the same goods wins over currObj and over a download; it is handed
        // on with progress 1 and AddToPool copies it.
        var goodsGo = GetGoodsGoFromPool(data.goods_id);
        //池子里没有
        if (goodsGo == null)
        {
            if (currObj != null) //直接使用传入的物体
            {
                act?.Invoke(currObj);
            }
            else 
            {
                
                // Only the newest download runs; a pending task is stopped before a new one
                // starts.
                if (loadObjTask != null)
                    loadObjTask.Stop();
                //没有下载开始下载
                loadObjTask = new TaskX(HttPItemX.LoadGoodsModel(data, processCallback, null, act, null, true), true);
            }
        }
        else
        {
            //池子里有  直接添加
            processCallback?.Invoke(1);
            act?.Invoke(goodsGo);
        }
    }
    /// <summary>
    /// True when more than one second has passed since PutObj last accepted a request; e.g. last at
    /// 10.0 s and now 10.8 s gives false.
    /// </summary>
    public static bool CanCreateGoodsObj => Time.time - creatTime > 1;

    /// <summary>
    /// A request without goods data, or inside the one-second gate, just calls act. Otherwise it
    /// records the time, the goods and the optional ready object, resets the placement point and
    /// creates the object.
    /// </summary>
    public void PutObj(ArGoodsMes arGoodsMes, Action act = null)
    {
        if (arGoodsMes.model_Goods == null || !CanCreateGoodsObj)
        {
            act?.Invoke();
            return;
        }
           
        creatTime = Time.time;
        currGoods = arGoodsMes.model_Goods;
        currObj = arGoodsMes.currObj;
        //设置中心点  
        SetPosCenter(b =>
        {
            if (b == false)
            {
                act?.Invoke();
                return;
            }

            CreateGoods(act);
        });
    }
    /// <summary>
    /// 设置生成物体位置  home页点击生成和模型库点击生成
    /// </summary>
    public static void SetPosCenter(Action<bool> action = null)
    {
        // Placement is fixed at the pool origin with no rotation, and the callback always gets
        // true, so PutObj's false branch is not reached through this method.
        centerPos = Vector3.zero;
        rotation = Quaternion.identity;
        action?.Invoke(true);
    }
    /// <summary>
    /// While isPuting stays true, pins the selected object to centerPos every frame.
    /// </summary>
    IEnumerator UpdateObjPos()
    {
        while (isPuting)
        {
            if (currGoodsObj != null)
            {
                currGoodsObj.transform.localPosition = centerPos;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Returns the hit on the AR ray plane for a screen position, or Vector3.positiveInfinity when
    /// nothing is hit, so callers must test for that value.
    /// </summary>
    public static Vector3 SetPos(Vector3 pos)
    {
        return  X_SingletonMonoBehaviour<ARMgr>.Instance.RayX(pos);
    }
    public static void SetSelectGlow(bool b)
    {
        // Repeats are ignored; turning glow on disables camera rotation on the fake view and
        // turning it off enables it.
        if(b == isShowGlow)
            return;
        isShowGlow = b;
        if (currGoodsObj != null)
        {
            currGoodsObj.GetComponent<ARGoods>().SetSelectGlowShow(b);
        }
        if(X_SingletonMonoBehaviour<ARMgr>.Instance.ar_false)
            X_SingletonMonoBehaviour<ARMgr>.Instance.ar_false.GetSmsw().canRotate = !b;
    }
    public static void SetPos_S(Vector3 v3,float t=0)
    {
        if (currGoodsObj != null)
        {
            // Tweens the selected object's local position to v3 over t seconds with DOTween.
            currGoodsObj.transform.DOLocalMove(v3, t);
        }
    }
    public static void SetRot(Vector3 v3)
    {        
        if (currGoodsObj != null)
        {
            // Euler angles in degrees replace the local rotation rather than adding to it.
            currGoodsObj.transform.localRotation = Quaternion.Euler(v3);
        }
    }
    /// <summary>
    /// Each call adds f × 0.2 per axis (f = 1: 1 → 1.2). The result must stay above 0.1, and the
    /// bound of 5 is checked before the step, so 4.9 can become 5.1, and further calls are then ignored.
    /// </summary>
    public static void SetScl(float f)
    {
        if (currGoodsObj!=null&& currGoodsObj.transform.localScale.x + f*0.2f>0.1f&& currGoodsObj.transform.localScale.x < 5f)
        {
            currGoodsObj.transform.localScale+=Vector3.one * f*0.2f;
        }
    }
    /// <summary>
    /// 清空物体池
    /// </summary>
    public void Clear(bool b=true)
    {
        // Pass false to keep currGoods while emptying the pool.
        if(b)
            currGoods = null;
        goodsPool.Clear();
        currGoodsObjId = -1;
        // Children are destroyed only when goodsPoolT is active in the hierarchy; otherwise just
        // the dictionary and selection are cleared.
        if(goodsPoolT && goodsPoolT.gameObject.activeInHierarchy)
            goodsPoolT.DestroyChildren();
    }
    /// <summary>
    /// 删除存在的选中物体
    /// </summary>
    public void DeleteSelect()
    {
        if(currGoodsObj==null)
            return;
        // Every child with this ARGoods id is destroyed; Destroy takes effect after the frame, so
        // childCount and indexes stay stable inside the loop.
        var id=currGoodsObj.GetComponent<ARGoods>().id;
        goodsPool.Remove(id);
        for (int i = 0; i < goodsPoolT.childCount; i++)
        {
            if(goodsPoolT.GetChild(i).GetComponent<ARGoods>().id == id)
                GameObject.Destroy(goodsPoolT.GetChild(i).gameObject);
        }
        currGoodsObjId = -1;
    }
    public static void SelectObj(long id)
    {
        // Selecting the id already selected does nothing; otherwise only the instance whose
        // ARGoods id matches shows selection.
        if(currGoodsObjId == id)
            return;
        currGoodsObjId = id;

        foreach (var v in goodsPool)
        {
            if(v.Value.GetComponent<ARGoods>().id != id)
            {
                v.Value.GetComponent<ARGoods>().SetSelectShow(false);
            }
            else                         
            {
                v.Value.GetComponent<ARGoods>().SetSelectShow(true);
            }
        }
    }
    public static void NoSelectObj(int id)
    {
        // Drops the goods record only if it matches id; the selected pool instance stays selected.
        if(currGoods !=null && currGoods.goods_id == id)
        {
            currGoods = null;
        }
    }
    public static void NoneSelectObj()
    {
       // Clears the selected instance's highlight and both selection records.
       if (currGoodsObj != null)
           currGoodsObj.GetComponent<ARGoods>().SetSelectShow(false);
       if(currGoods != null)
       {
           currGoods = null;
       }
       currGoodsObjId = -1;
    }
    /// <summary>
    /// 从物品池中获取对应商品的物体
    /// </summary>
    /// <param name="name">商品id</param>
    /// <returns>池中对应商品的物体，没有则返回null</returns>
    public GameObject GetGoodsGoFromPool(int name)
    {
        // Linear scan by goods id; with several instances of one item, the first enumerated is
        // returned.
        foreach (var v in goodsPool)
        {
            if (v.Value.GetComponent<ARGoods>().data.goods_id == name)
                return v.Value;
        }
        return null;
    }

    private void OnNoSelectPoolObj()
    {
        currGoodsObjId = -1;
        foreach (var v in goodsPool)
        {
            v.Value.GetComponent<ARGoods>().SetSelectShow(false);
        }
    }
    
    /// <summary>
    /// 穿衣间创建物体好后，添加到物体池
    /// </summary>
    /// <param name="str">预制体名字</param>
    /// <param name="go">预制体自身</param>
    private void AddToPool(string str, GameObject go,Action act=null)
    {
        // Selection is cleared first, so a new object starts unselected with currGoodsObjId at -1.
        OnNoSelectPoolObj();
        // The pool holds a copy; go itself is not added, whether it came from the pool, the caller
        // or a download.
        var g = Instantiate(go, goodsPoolT);
        g.name = "prefab_" + str;
        g.transform.localScale = Vector3.one;
        // Pose comes from SetPosCenter's values, the origin and identity rotation.
        g.transform.localPosition = centerPos;
        g.transform.localRotation = rotation;
        RectTool.UpdateModelMat(g);
        CGTools.SetLayer(g, "ResourceAnimation");
        //添加ARGoods组件
        if (!g.GetComponent<ARGoods>())
            g.AddComponent<ARGoods>().Init(currCreateObjId, currGoods);
        else
            g.GetComponent<ARGoods>().Init(currCreateObjId, currGoods);
        g.SetActive(true);
        // Keys must be unique, since Dictionary.Add throws on a repeated creation id.
        goodsPool.Add(currCreateObjId, g);
        
        act?.Invoke();//不能放在 setactive(true)和影射到库中的前面是 这样click不知道点击的谁
    }

    private void SetObjectAnimation(GameObject g)
    {
    }
    /// <summary>
    /// 获取手指点击位置和ar材质中 ar虚化平面 的相交位置
    /// </summary>
    /// <param name="pos">手指点击屏幕的位置</param>
    /// <returns>手指点击位置和ar材质中 ar虚化平面 的相交位置</returns>
    private Vector3 RayX(Vector3 pos)
    {
        RaycastHit hit;
        if (cam)
        {
            // Only colliders on the AR_RayPlane layer within 500 units are tested.
            if (Physics.Raycast(cam.ScreenPointToRay(pos), out hit, 500, (1 << LayerMask.NameToLayer("AR_RayPlane"))))
            {
                return hit.point;
            }
        }

        return Vector3.positiveInfinity;
    }
}
/// <summary>
/// Carries the goods record and an optional ready object for PutObj; if the item is not pooled, a
/// set currObj is copied instead of downloaded.
/// </summary>
public class ArGoodsMes
{
    public model_goods model_Goods { get; set; }//创建物体的依据
    public GameObject currObj { get; set; }
    public ArGoodsMes()
    {
    }
    public ArGoodsMes(model_goods mg, GameObject co)
    {
        this.model_Goods = mg;
        this.currObj = co;
    }
}
