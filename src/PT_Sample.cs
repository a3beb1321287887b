/*
 * Lists every room of every sample in a scroll view, lets the sort dropdown reorder them, and
 * opens the 3D design panel for a chosen room. Start schedules StartLoadIE, which after a delay
 * flattens the rooms of all samples into list and starts AddDropIE to fill the style and
 * hxDropdown menus from category ids. currlist is what the view shows: either list itself, kept in
 * sample_order, or a copy sorted by version. OnOverrideGoods pushes currlist to the view after
 * every change. Dropdown listeners are attached on enable and removed on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine; using UnityEngine.UI;
using System.Linq;

public class PT_Sample : X_UIBase
{
    public new const string UIName = "pt_sample";
    public OSA_Scroll_Simple osa;
    public Button backBtn;
    public Dropdown hxDropdown, styleTDropdown, paixuDropdown;
    float her = 350;
    private List<int> styleTs = new List<int>();
    private List<int> mats = new List<int>();
    int startTypeId = -1;
    List<model_sample_room> list;
    List<model_sample_room> currlist;
    const int itemCountPerRow = 2;
    int cuid = -1;
    /// <summary>
    /// Holds one direction flag per sort option, filled in Start; each pick flips its flag before
    /// using it.
    /// </summary>
    List<bool> sort=new List<bool>();
    protected override void Awake()
    {
        base.Awake();
        Open();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);
        backBtn.onClick.AddListener(() =>
        {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();
        });
        // Each filter dropdown reports its choice to OnTypeChange together with the category kind
        // it holds.
        hxDropdown.onValueChanged.AddListener((a) => { OnTypeChange(a, FurnitureMode.GoodsType.Mat); });
        styleTDropdown.onValueChanged.AddListener((a) => { OnTypeChange(a, FurnitureMode.GoodsType.Style); });
        paixuDropdown.onValueChanged.AddListener((a) => { OnSort(a); });
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // RemoveAllListeners drops the lambdas added in OnEnable, so re-enabling the panel does
        // not attach them twice.
        backBtn.onClick.RemoveAllListeners();
        hxDropdown.onValueChanged.RemoveAllListeners();
        styleTDropdown.onValueChanged.RemoveAllListeners();
        paixuDropdown.onValueChanged.RemoveAllListeners();
    }
    void Open()
    {

    }
    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartLoadIE());
        // This relies on paixuDropdown's options already being set, because OnSort indexes sort by
        // option number.
        for (int i = 0; i < paixuDropdown.options.Count; i++)
        {
            sort.Add(true);
        }
    }
    public override void Init()
    {
        base.Init();

    }
    IEnumerator StartLoadIE()
    {
        // The room list is built and shown in a single frame at 0.22 s. AddDropIE then waits
        // another 0.1 s and fills the dropdowns over the following frames.
        yield return new WaitForSeconds(0.22f);
        StartCoroutine(AddDropIE());
        List<model_sample> models = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleList_S();
        list = new List<model_sample_room>();
        foreach (var model in models)
        {
            // Rooms of all samples are appended in the order the sample query returns them.
            var modelrooms = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleRoomListBySampleId(model.sample_id);
            for (int i = 0; i < modelrooms.Count; i++)
            {
                list.Add(modelrooms[i]);
            }
        }
        // currlist points at list itself, so OnOverrideGoods sorts list in place by sample_order.
        currlist = list;
        OnOverrideGoods();
        StopCoroutine(StartLoadIE());
    }
    IEnumerator AddDropIE()
    {
        yield return new WaitForSeconds(0.1f);
        styleTs = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(1);
        // Each yield return 0 waits one frame, which spreads the queries and dropdown rebuilds
        // across frames.
        yield return 0;
        // The first entry is a placeholder label, so option index k maps to styleTs[k-1] and
        // option 0 carries no id.
        List<string> strs = new List<string>() { "风格" };
        for (int i = 0; i < styleTs.Count; i++)
        {
            string item = X_SqlMgr.RectStringCET(styleTs[i]);
            strs.Add(item);
        }
        styleTDropdown.options.Clear();
        styleTDropdown.AddOptions(strs);
        styleTDropdown.RefreshShownValue();
        yield return 0;
        mats = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetAllCategoryToInt(5);
        // hxDropdown uses the same layout: option k maps to mats[k-1].
        List<string> listStrs = new List<string>() { "户型" };
        for (int i = 0; i < mats.Count; i++)
        {
            string item = X_SqlMgr.RectStringCET(mats[i]);
            listStrs.Add(item);
        }
        yield return 0;
        hxDropdown.options.Clear();
        hxDropdown.AddOptions(listStrs);
        hxDropdown.RefreshShownValue();
        yield return 0;
        StopCoroutine(AddDropIE());

    }
    void OnTypeChange(int value, FurnitureMode.GoodsType goodsType)
    {
    }
    void OnSort(int n)
    {
        // Flags start true and flip before use. So the first pick of option 2 gives descending
        // version order, and the next pick gives ascending.
        sort[n] = !sort[n];
        switch (n)
        {
            case 0:
                // Option 0 points currlist back at list, which OnOverrideGoods then keeps in
                // sample_order.
                currlist = list;
                break;
            case 2:
                if (sort[n])
                {
                    // OrderBy builds a new list, so list keeps its sample_order and option 0 can
                    // return to it.
                    currlist = list.OrderBy(a => a.version).ToList();
                }
                else
                {
                    currlist = list.OrderByDescending(a => a.version).ToList();
                }
                break;

            // Any other option only flips its flag and redisplays currlist unchanged.
            default:
                break;
        }
        OnOverrideGoods();
    }
    public void OnOverrideGoods()
    {
        // The merged list is shown by sample_order; a sorted copy keeps its order.
        if (currlist == list) currlist.Sort((a,b)=>
        {
            return a.sample_order < b.sample_order ? -1 : 1;
        });
        osa.Init<model_sample_room>(currlist, 1);
    }

    /// <summary>
    /// 进入设计
    /// </summary>
    public void EnterDesign(model_sample_room msr,model_sample ms)
    {
        // The msr?. access lets this log run before the null check below.
        Debug.Log("sample room id..."+ msr?.sample_room_id+"  sample id..."+msr?.sample_id);
        // A null room, or one whose source url fails IsValid, shows a message box and stops here.
        if (msr == null||X_SqlMgr.GetSourceUrl(msr).IsValid()==false)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有此样板间资源"));
            return;
        }
        // Opens pt_diy3d with the sample and room, closing the root first and switching the screen
        // to landscape-left. The third body value is null.
        new X_UIDo().Message("pt_diy3d",new MsgBody_Sample(ms,msr,null)).
            UISet(false, false, true).UISetBeforeCloseRoot().UISetScreenOri(ScreenOrientation.LandscapeLeft).
            UIInit(X_UIAnchorType.stretchAll, X_UIHierarchyType.panel, X_UIMoveType.Default).UIEnter(true).Del();
    }


}
