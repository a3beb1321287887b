/*
 * Shows one goods item's details. Init reads a GoodsDetailsMode from the UI command and fills the
 * brand, code, size and price labels. It then either shows the passed GameObject or downloads the
 * goods model; in both cases the object is sent to the resource viewer through the
 * "ResourceViewerMgr_LoadModelG" message. The intro HTML is converted and rendered in a GText. Its
 * container TTT slides up to the panel's height when opened and back to -10 when closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using LitJson;
using DG.Tweening;
using Newtonsoft.Json;

public class UI_GoodsDetails : X_UIBase
{
    public const string UIName = "ui_goodsdetails";
    [SerializeField] private Button back;
    [SerializeField] private Button shareBtn;
    [SerializeField] private GameObject uiMain;

    [SerializeField] private Button texttMes;
    [SerializeField] private Button arShow;
    [SerializeField] private Button addCollection;
    [SerializeField] private Text pingPai, xingHao, chiCun, price;

    public RectTransform TTT;
    public RectTransform tCont;
    public GText gtext;
    public GameObject noTex;
    public Button tback;
    private model_goods curr_model_Goods;
    private EnterExitGoodsDetailsCode eEType;
    private GoodsDetailsMode msg;

    private TaskX loadObjTask;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Hides the low layer each time this panel is enabled.
        X_WindowManager.SetAllChildTransBy(X_UIHierarchyType.low, false);
        back.onClick.AddListener(() => { OnBack(); });
        shareBtn.onClick.AddListener(ShareBtnOnclick);

        texttMes.onClick.AddListener(() => OnGoodsIntroImg());
        arShow.onClick.AddListener(() => { OnArShow(); });
        addCollection.onClick.AddListener(OnAddCollection);
        tback.onClick.AddListener(() =>
        {
            TTT.DOAnchorPosY(-10, 0.3f);
        });
        // Resizes the intro container to the rendered text height so the scroll content fits the
        // text.
        gtext.OnHeightChange.AddListener((h) => {
            tCont.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);   
            });
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        back.onClick.RemoveAllListeners();
        tback.onClick.RemoveAllListeners();
        // Only this one handler is removed, because it was added as a method group rather than a
        // lambda.
        shareBtn.onClick.RemoveListener(ShareBtnOnclick);
        texttMes.onClick.RemoveAllListeners();
        addCollection.onClick.RemoveAllListeners();
        arShow.onClick.RemoveAllListeners();
        gtext.OnHeightChange.RemoveAllListeners();
    }


    public void ShareBtnOnclick()
    {
      
        // Opens the scan-share popup and passes the current goods to it once the popup exists.
        X_Singleton<X_UIManager>.Instance.OpenUI("ui_scanshare", X_UIAnchorType.stretchAll, X_UIHierarchyType.popup, X_UIMoveType.Default, popup_ui =>
        {
            if (popup_ui != null)
            {
                (popup_ui as UI_ScanShare).Init(curr_model_Goods);
            }
        });
    }

    public override void Init()
    {
        base.Init();
        // Stops when the command carries no valid message, leaving the labels and model as they
        // were.
        if (!mCommand.IsMsgValid()) return;

        msg = mCommand.MsgBody() as GoodsDetailsMode;

        GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        curr_model_Goods = msg.goodsData;
        pingPai.text = X_SqlMgr.RectStringCET(curr_model_Goods.brand);
        xingHao.text = curr_model_Goods.code;
        // Produces text like "1200*600*750(mm)" for a length of 1200, a width of 600 and a height
        // of 750.
        chiCun.text = curr_model_Goods.length + "*" + curr_model_Goods.width + "*" + curr_model_Goods.height + "(mm)";
        price.text = "￥" + curr_model_Goods.sell_price;
        //如果传入了gameObejct，实例化它，不再下载模型资源
        if (msg.go == null)
        {
            StartCoroutine(LoadMM(msg.goodsData));
        }
        else
        {
            StartCoroutine(LoadM(msg.go));
        }
        LoadImgs(curr_model_Goods.intro);

      
    }

    /// <summary>
    /// 退出
    /// </summary>
    void OnBack()
    {
        X_Singleton<X_UIEnterMgr>.Instance.Undo();
        X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(false);
    }
    /// <summary>
    /// ar展示
    /// </summary>
    void OnArShow()
    {
    }
    /// <summary>
    /// 介绍
    /// </summary>
    void OnGoodsIntroImg()
    {
        // Sizes the intro panel to this panel's height and moves it up by the same amount. The
        // tback button returns it to y = -10.
        float s = GetComponent<RectTransform>().rect.height;
        TTT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, s);
        TTT.DOAnchorPosY(s, 0.3f);
    }
    /// <summary>
    /// 加入收藏
    /// </summary>
    void OnAddCollection()
    {

    }
    IEnumerator LoadM(GameObject obj)
    {
        X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(true);
        // Waits one frame after enabling the viewer before disabling this Image and sending the
        // object.
        yield return 0;
        
        GetComponent<Image>().enabled = false;
        AssignSys.Invoke<GameObject>("ResourceViewerMgr_LoadModelG", obj, AssignSys.ACDT.Default, 3);
        StopCoroutine("LoadM");
    }

    IEnumerator LoadMM(model_goods _model_goods)
    {
        X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(true);
        yield return 0;
        if (_model_goods == null) StopCoroutine(LoadMM(_model_goods));

        yield return new WaitForEndOfFrame();
        try
        {
            // Stops any earlier download first, so only one model load is running.
            if (loadObjTask != null)
                loadObjTask.Stop();
           loadObjTask = new TaskX(HttPItemX.LoadGoodsModel(_model_goods, null, null, (obj) =>
            {

                // 设置光探针
                foreach (var item in obj.GetComponentsInChildren<MeshRenderer>())
                    item.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
                AssignSys.Invoke<GameObject>("ResourceViewerMgr_LoadModelG", obj, AssignSys.ACDT.Default, 3);
            }, null, true), true);

        }
        catch
        {
        }
        StopCoroutine(LoadMM(_model_goods));
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    void LoadImgs(string urls)
    {
        // An empty intro shows the noTex placeholder instead of text.
        if (!urls.IsValid())
        {
            noTex.gameObject.SetActive(true);
            
            return;
        }
        
        noTex.gameObject.SetActive(false);
        if (gtext)
        {
            // The intro is converted from HTML. The "&nbsp;" entry is passed as a string to handle
            // during conversion.
            gtext.Init(HtmlTool.HtmlToGT.ConvertGT(urls,new List<string>() { "&nbsp;" }));
        }
    }

    /// <summary>
    /// How the details panel was entered or left. No caller names a value yet.
    /// </summary>
    public enum EnterExitGoodsDetailsCode
    {
    }

    public class GoodsDetailsMode
    {
        public GameObject go { get; set; }

        public model_goods goodsData { get; set; }

        public System.Action back { get; set; }

        public GoodsDetailsMode(GameObject _go, model_goods _goodsData, System.Action _back = null) 
        {
            go = _go;
            goodsData = _goodsData;
            back = _back;
        }
    }
}
