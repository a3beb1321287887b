/*
 * Search panel that shows fixed hot keywords and the user's past searches, and opens the goods
 * panel for a submitted term. Past searches live in UserDataMgr.PlayerMemory.searchs as one
 * comma-joined string. OnSearching appends to it, the clear button empties it, and LoadRecomend
 * splits it to rebuild its buttons. Button listeners and the history buttons are set up on every
 * enable, while the hot list is built once in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine; using UnityEngine.UI;

public class PT_Search : X_UIBase
{
    public new const string UIName = "pt_search";
    public Button back;
    public Button sure;
    public Button clearRecomend;
    public Transform panel;
    public InputField input;
    public GameObject mesObj;//搜索文字的按钮.
    public Transform hotP;//热搜给ugui设置路径..
    public Transform recomendP;//推荐给ugui设置路径..
    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Start()
    {
        base.Start();
        // Focuses the input field so typing can start at once.
        input.ActivateInputField();
        LoadHot();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        X_SingletonMonoBehaviour<CameraMgr>.Instance.SetUI(true);
        Open();
        back.onClick.AddListener(() =>
        {
            X_Singleton<X_UIEnterMgr>.Instance.Undo();
        });
        sure.onClick.AddListener(() =>
        {
            if (input)
            {
                OnSearching(input.text);
            }
        });
        clearRecomend.onClick.AddListener(() =>
        {
            // The memory value is read, changed and assigned back, so the change goes through the
            // PlayerMemory setter.
            PlayerMemoryInfo info = UserDataMgr.PlayerMemory;
            info.searchs = "";
            UserDataMgr.PlayerMemory = info;
            LoadRecomend();
        });
        LoadData();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        back.onClick.RemoveAllListeners();
        sure.onClick.RemoveAllListeners();
        clearRecomend.onClick.RemoveAllListeners();
    }
    bool close;
    float time = 1;
    public string urlBefore = "https://m.shop.example//search/keywords=";
    void Open()
    {
    }

    void LoadData()
    {
        LoadRecomend();
    }
    void LoadHot()
    {
        // Hot keywords come from this fixed list, not from stored data.
        List<string> ss = new List<string>() { "床","沙发","衣柜","餐桌","吊灯","床垫","净水器" };
        InitMes(ss, hotP);
    }
    void LoadRecomend()
    {
        // RemoveEmptyEntries skips the leading comma that OnSearching writes, and yields an empty
        // list after the history is cleared.
        List<string> ss = UserDataMgr.PlayerMemory.searchs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        InitMes(ss, recomendP);

    }
    void InitMes(List<string> list,Transform tansp)
    {
        // Old buttons are destroyed first so a rebuild does not duplicate them. UIGrid is then
        // told the new count.
        GameObjectEx.DestroyChildren(tansp);
        for (int i = 0; i < list.Count; i++)
        {
            var item = Instantiate<GameObject>(mesObj, tansp);
            // SetActive(true) is needed because each clone copies the template's active state.
            item.SetActive(true);
            item.GetComponent<TextLength>().Init(list[i]);
        }
        tansp.GetComponent<UIGrid>().OnCheckGrid(list.Count);
    }
    public void OnSearching(string str)
    {
        // A term that fails IsValid opens nothing and is not recorded.
        if (!str.IsValid())
            return;
        PlayerMemoryInfo info = UserDataMgr.PlayerMemory;
        // Only terms not already present are saved, matched exactly. For example, the first save
        // into empty history turns "" into ",sofa", and a second search for sofa adds nothing.
        if (!info.searchs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains(str))
        {
            info.searchs += "," + str;
            UserDataMgr.PlayerMemory = info;
        }

        // A GoodsMode built from a string carries the search term to pt_goods, where PT_GoodsType
        // instead sends an id filter.
        GoodsMode goodsMode = new GoodsMode(str);
        new X_UIDo().Message("pt_goods",goodsMode).UISet(false, false, true).UIInit(X_UIAnchorType.stretchAll)
            .UIEnter(true).Del();
    }
}
