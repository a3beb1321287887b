/*
 * Shows one goods item's detail. Init receives a model_goods and fills in the name and price.
 * LoadM then either loads a picture into img for Material and plant goods, or queues the 3D model
 * in TaskMgr and hands it to the ResourceViewer scene, which OnEnable loads additively. OnEnable
 * and OnDisable switch the resource viewer on and off. The AR button switches the root bottom bar
 * to AR, then gives ARMgr the goods plus the loaded model when there is one. curr_mg, currObj and
 * loadedObj together decide whether reopening the same goods can reuse the model already shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PT_GoodsCase : X_UIBase
{
    public const string UIName = "pt_goodscase";

    public Transform panel;
    public Button backBtn;

    public Text price;
    public Text objName;
    public Text size;
    public Text brand;
    public RawImage img;
    public Button arBtn;
    public Button caseBtn;
    public Button callBtn;
    public Button shareBtn;
    public Button cartBtn;
    public Button addCartBtn;
    public Button buyBtn;
    public GameObject updateCicle;

    model_goods curr_mg;
    float her = 350;
    bool firstOpen = true;
    GameObject currObj;

    string sceneName = "ResourceViewer" ;

    bool loadedObj;
    /// <summary>
    /// Unique key from UTool.NewId under which this screen's model loads are queued in TaskMgr.
    /// </summary>
    long id = -1;
    protected override void Awake()
    {
        base.Awake();
        id = UTool.NewId;

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // The viewer manager is checked first, because it may not exist before its scene loads.
        if (X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance)
        {
            X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(true);
        }

        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(false);
        X_SingletonMonoBehaviour<CameraMgr>.Instance.LoadSence(sceneName, LoadSceneMode.Additive, 0f, false);

        backBtn.onClick.AddListener(delegate ()
        {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();

        });

        arBtn.onClick.AddListener(ToGoodsAR);

        firstOpen = false;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance)
        {
            X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(false);
        }

        backBtn.onClick.RemoveAllListeners();

        arBtn.onClick.RemoveAllListeners();
    }

    void OnDestroy()
    {

    }

    protected override void Start()
    {
        base.Start();
    }

    public override async void Init()
    {
        base.Init();

        if (!mCommand.IsMsgValid())
        {
            return;
        }

        model_goods mg = mCommand.MsgBody() as model_goods;

        // The same goods object with its model already loaded only re-shows the viewer object; any
        // other goods reloads.
        if (curr_mg == mg && loadedObj)
        {
            X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOCObj(true);
            return;
        }

        // The previous model is cleared and the loading spinner is shown until a picture or model
        // arrives.
        X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.ObjClear();
        updateCicle.SetActive(true);
        curr_mg = mg;
        // The last goods' model is not this one's.
        currObj = null;

        await new WaitForSeconds(0.1f);

        objName.text = curr_mg.name;
        // Appends ".00" to sell_price after the currency sign.
        price.text = "￥" + curr_mg.sell_price + ".00";
        StartCoroutine(LoadM(curr_mg));

        //check
        await new WaitForSeconds(0.2f);
        Check();

    }

    public void ToGoodsAR()
    {
        UI_RootBottom uI_RootBottom = X_Singleton<X_UIManager>.Instance.GetUI("ui_rootbottom") as UI_RootBottom;
        // Without the root bottom UI, nothing happens.
        if (uI_RootBottom != null)
        {
            uI_RootBottom.ToAR(false);
            // DoingAr runs by name 0.02 s later, after the switch to AR.
            Invoke("DoingAr", 0.02f);
        }
    }

    void DoingAr()
    {

        // Before the model has loaded there is no object to copy, so AR downloads it.
        if (currObj == null)
            X_SingletonMonoBehaviour<ARMgr>.Instance.PutObj(new ArGoodsMes(curr_mg, null));
        else
            X_SingletonMonoBehaviour<ARMgr>.Instance.CreateGoods(curr_mg, currObj);
        // The AR camera is set up after the goods is placed.
        X_SingletonMonoBehaviour<ARMgr>.Instance.SetSMSWCamTrans();

    }


    void OnAddCartBtn()
    {
        OnAddGouWuChe();
    }

    void OnBuyBtn()
    {

    }


    IEnumerator LoadM(model_goods _model_goods)
    {
        // Reset at once, so Init will not reuse the viewer until this goods' model arrives.
        loadedObj = false;

        if (_model_goods == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.1f);
        if (_model_goods.place == (int)GoodsType.Material || _model_goods.place == (int)GoodsType.plant)
        {
            // An image load still in flight is stopped before the next one starts.
            if (loadImageTask != null)
            {
                loadImageTask.Stop();
            }
            loadImageTask = new TaskX(ImageLoad.LoadImageIE(UTool.Directory_Goods, _model_goods.goods_id.ToString(), _model_goods.images, (Texture2D sp) =>
            {
                img.texture = sp;
                updateCicle.SetActive(false);
            }, true), true);
        }
        else
        {
            yield return new WaitForSeconds(0.05f);
            X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, HttPItemX.LoadGoodsModel(_model_goods, null, null, (GameObject obj) =>
            {
                // A model that arrives after the user has moved to another goods is not shown.
                if (_model_goods == curr_mg)
                {
                    loadedObj = true;
                    currObj = obj;
                    AssignSys.Invoke<GameObject>("ResourceViewerMgr_LoadModelG", obj, AssignSys.ACDT.Default, 3f);
                    updateCicle.SetActive(false);
                }

            }));//load obj


            yield return null;
        }
        // Brand and size are set right after the load is queued, not when it completes. For
        // example, 1200, 600 and 750 give "1200*600*750(mm)".
        brand.text = X_SqlMgr.RectStringCET(_model_goods.brand);
        size.text = _model_goods.length + "*" + _model_goods.width + "*" + _model_goods.height + "(mm)";

        StopCoroutine(LoadM(_model_goods));
    }

    void Check()
    {
        if (!UserDataMgr.Token.IsValid())
        {
            return;
        }

    }
    TaskX loadImageTask;

    void OnAddGouWuChe()
    {
        // Without a login token, a message box says the cart needs a login.
        if (!UserDataMgr.Token.IsValid())
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "未登录无法加入购物车"));
            return;
        }
    }
}
