/*
 * Runs the 3D custom-design screen for a sample room. OnEnable wires each button and toggle to
 * handlers that act on the goods selected in TransfromMgr, send named commands through AssignSys
 * or open other UIs, and OnDisable removes those listeners again so repeated enable cycles don't
 * stack handlers. Init reads a MsgBody_Sample from the command, skips the build when the room's
 * scene is already loaded, and otherwise sets the title and passes the sample and room to
 * Graphic3DHelper, feeding build progress into the MessageB overlay. Saving goes through
 * ProjectNameBox and ends in SaveSampleRoom, which serializes the placed goods into the room
 * record and writes it to the local database.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class UI_CustomDesign : X_UIBase
{
    public const string UIName = "ui_customdesign";
    public RectTransform topBg;
    public Text title;
    public Toggle YangbanjianTog;
    public Toggle jiajuTog;
    public Toggle jiancaiTog;

    public Button returnBtn;
    public Button qingDanBtn;
    public Button manYouBtn;
    public Button flatLayoutBtn;
    public Button productHallBtn;
    public Button saveBtn;
    public Button personalBtn;

    public Transform operateGroupTrans;

    public Toggle operateTog;
    public Button reversalBtn;
    public Button moveBtn;
    public Button deleteBtn;
    public Button replaceBtn;
    public Button detailsBtn;
    public Button shareBtn;
    public Button copyBtn;
    public GameObject ProjectNameBox;

    /// <summary>
    /// Room from the init message; it is only assigned when Init goes on to build a room, and
    /// DetailsBtnOnclick passes it to X_SqlMgr.GetSourceUrl.
    /// </summary>
    model_sample_room data;

    public UI_Diy3dOrder uI_Diy3DOrder;//清单订单UI

    [Space]
    [Header("前进后退")]
    public Button redoBtn;
    public Button undoBtn;

    [Space]
    [Header("反射辅助线")]
    public Toggle rectTog;
    public Toggle isAdsorptionTog;
    private bool isAdsorption = true;

    [Space]
    [Header("分享")]
    public Button shareSrmBtn;
    public GameObject shareObj;
    public InputField accountInp;
    public Button sureBtn;
    public Button exitBtn;

    [HideInInspector]
    public MessageB mesb;
    protected override void Awake()
    {
        base.Awake();
        if (mesb)
        {
            mesb.isDestroy = false;
        }
        if (topBg && basePanel)
        {
            // The header takes the panel's top inset as its height: if basePanel.offsetMax.y is
            // -88, topBg becomes 88 units tall, filling the strip above the panel.
            topBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(basePanel.offsetMax.y));
        }

    }

    protected override void OnEnable()
    {
        base.OnEnable();

        X_SingletonMonoBehaviour<CameraMgr>.Instance.SwitchTo3D();
        if (mesb)
        {
            mesb.gameObject.SetActive(true);
            if (mesb.transform.childCount > 0)
            {
                // The first child stays hidden until Init actually starts loading a room.
                mesb.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        // The command stack is handed both buttons on each enable; the click handlers added below
        // only call Undo and Redo.
        X_SingletonMonoBehaviour<MyCommandStack>.Instance.Init(undoBtn, redoBtn);
        // The operation group stays hidden until something invokes "SetOperateGroupPosition"
        // through AssignSys.
        operateGroupTrans.gameObject.SetActive(false);
       
        // Wrapped in a lambda so ReturnBtnOnclick runs with a null action; OnDisable therefore
        // clears this button with RemoveAllListeners rather than RemoveListener.
        returnBtn.onClick.AddListener(()=> { ReturnBtnOnclick(); });
        qingDanBtn.onClick.AddListener(QingDanBtnOnclick);
        manYouBtn.onClick.AddListener(ManYouBtnOnclick);
        flatLayoutBtn.onClick.AddListener(FlatLayoutBtnOnclick);
        // The flat-layout button gets a listener but is hidden right away, so it can't be clicked
        // from this screen.
        flatLayoutBtn.gameObject.SetActive(false);
        replaceBtn.onClick.AddListener(ReplaceBtnOnclick);
        detailsBtn.onClick.AddListener(DetailsBtnOnclick);

        moveBtn.onClick.AddListener(() => {
            AssignSys.Invoke("TransformOperation", TransformOperation.Translate, AssignSys.ACDT.Default, 3f); });

        reversalBtn.onClick.AddListener(() =>
        {
            // Mirrors the selection on X. SetTransState is called before the flip and
            // AddCommand_TransState after it, so the command stack holds the change and Undo can
            // reverse it. For example, a localScale of (1,1,1) becomes (-1,1,1), and a second
            // press gives back (1,1,1).
            if (X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d != null)//镜像
            {
                X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d.SetTransState();
                var scale = X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d.gameObject.transform.localScale;
                scale.x *= -1;
                X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d.gameObject.transform.localScale = scale;
                X_SingletonMonoBehaviour<MyCommandStack>.Instance.
                    AddCommand_TransState(X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d);
            }
        });

        deleteBtn.onClick.AddListener(() => { AssignSys.Invoke("DeleteGoods", AssignSys.ACDT.Default, 3f);
            // The operation group is hidden along with the deleted goods, since it belongs to the
            // selection.
            operateGroupTrans.gameObject.SetActive(false);
        });
        copyBtn.onClick.AddListener(() => {
            AssignSys.Invoke("DuplicationGoods", AssignSys.ACDT.Default, 3f); });


        // Switches the manager between Translate and None. The end of OnEnable sets isOn from the
        // manager's current mode, and Init resets it to false after starting a room load.
        operateTog.onValueChanged.AddListener((bool b) => {
            if (b)//开启移动功能
            {
                X_SingletonMonoBehaviour<TransfromMgr>.Instance.transOperation = TransformOperation.Translate;
            }
            else
            {
                X_SingletonMonoBehaviour<TransfromMgr>.Instance.transOperation = TransformOperation.None;
            }
        });

        // Registered by method group so that the matching RemoveAt in OnDisable finds the same
        // delegate.
        AssignSys.AddAss<Vector3>("SetOperateGroupPosition", SetOperateGroupPosition);
        productHallBtn.onClick.AddListener(() => {

        });


        shareBtn.onClick.AddListener(()=> {//分享
            // Sharing needs a selected goods; UI_ScanShare gets that goods data once the popup has
            // been opened.
            var selet = X_SingletonMonoBehaviour<TransfromMgr>.Instance.GetSelectGoodsData();
            if (selet != null)
            {
                X_Singleton<X_UIManager>.Instance.OpenUI("ui_scanshare", X_UIAnchorType.stretchAll, X_UIHierarchyType.popup, X_UIMoveType.Default, ui =>
                {
                    if (ui != null)
                    {
                        (ui as UI_ScanShare).Init(selet);
                    }
                });
            }
        });

        saveBtn.onClick.AddListener(() => {
            // Ignored while the name box is already open or no sample is selected. The box is
            // given a default name of the sample name, an underscore and a timestamp. The
            // callback's flag picks the path: true saves under the entered name through
            // OnProjectNameBoxSure, false overwrites the current room only when its is_mine is 1.
            if (!ProjectNameBox.activeInHierarchy && X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleData != null)
            {
                ProjectNameBox.GetComponent<CustomizationSaveCtrl>().Init(X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleData.name +
                  "_" +RectTool.GetTimeStamp(true), true, (_name, b) => {
                    if (b)//进行保存
                    {
                        OnProjectNameBoxSure(_name);
                    }else
                    {

                        //保存之前：更新数据库
                        model_sample_room msr = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleRoomData;
                        if (msr != null && msr.is_mine == 1)
                        {
                            SaveSampleRoom(msr);//保存方案
                        }
                    }
                });
                ProjectNameBox.SetActive(true);


            }
        });

        personalBtn.onClick.AddListener(()=> {

                string uiName = "ui_personalcenter";
                // Without a valid token the login page opens instead of the personal center.
                if (!GameObjectEx.IsValid(UserDataMgr.Token))
                    uiName = "pt_login";

                new X_UIDo().Message(uiName, null)
                            .UISet(false, true).UISetScreenOri(ScreenOrientation.Portrait)
                            .UIInit(X_UIAnchorType.stretchAll
                            , X_UIHierarchyType.panel, X_UIMoveType.Default).UIEnter(true).Del();

        });

        // Furniture and building materials share the "ui_diy_furniture" UI. An open instance is
        // closed with onCloseUI(false) first, so the list opens again and is initialised with the
        // new category. Turning the toggle off does nothing here; ClearTog resets both toggles.
        jiajuTog.onValueChanged.AddListener((bool b) => {
            string uiName = "ui_diy_furniture";
            if (b)
            {
                var ui = X_Singleton<X_UIManager>.Instance.GetUI(uiName) as UI_DIY_Furniture;
                if (ui != null)
                {
                    ui.onCloseUI(false);
                }

                X_Singleton<X_UIManager>.Instance.OpenUI(uiName, X_UIAnchorType.stretchAll, X_UIHierarchyType.low, X_UIMoveType.Default, ui0 =>
                {

                    var obj = ui0  as  UI_DIY_Furniture;
                    if (obj != null)
                    {
                        obj.Init(PutGoods.furniture);
                    }
                });
            }
        });

        jiancaiTog.onValueChanged.AddListener((bool b) => {
            if (b)
            {
                string uiName = "ui_diy_furniture";

                var ui = X_Singleton<X_UIManager>.Instance.GetUI(uiName) as UI_DIY_Furniture;
                if (ui != null)
                {
                    ui.onCloseUI(false);
                }
                X_Singleton<X_UIManager>.Instance.OpenUI(uiName, X_UIAnchorType.stretchAll, X_UIHierarchyType.low, X_UIMoveType.Default, ui0 =>
                {
                    var obj = ui0 as UI_DIY_Furniture;
                    if (obj != null)
                    {
                        obj.Init(PutGoods.building);
                    }
                });
            }
        });


     

        YangbanjianTog.onValueChanged.AddListener((bool b) => {
            if (b)
            {
                // The sample-room toggle only shows a notice that the feature is closed.
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "样板间功能暂时关闭！"), null, null);
            }
        });

        AssignSys.AddAss("QuitDiyGoodsSelectTog", ClearTog);
        // Any leftover selection is cleared when the screen opens.
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.UnSelect();

        undoBtn.onClick.AddListener(()=> {
            X_SingletonMonoBehaviour<MyCommandStack>.Instance.Undo();
        });

        redoBtn.onClick.AddListener(() => {
            X_SingletonMonoBehaviour<MyCommandStack>.Instance.Redo();
        });

        rectTog.onValueChanged.AddListener(OnRectTog);
        isAdsorptionTog.onValueChanged.AddListener(OnIsAdp);

        shareSrmBtn.onClick.AddListener(()=> {
            if (!shareObj.activeInHierarchy)
            {
                shareObj.SetActive(true);
            }          
        });

        sureBtn.onClick.AddListener(() => {         
        });       

        exitBtn.onClick.AddListener(() => {

            if (shareObj.activeInHierarchy)
            {
                shareObj.SetActive(false);
            }
        });

        // Brings the toggle in line with the manager's current mode. If the value changes, the
        // listener added above fires and writes that same mode back.
        if (X_SingletonMonoBehaviour<TransfromMgr>.Instance.transOperation == TransformOperation.None)
        {
            operateTog.isOn = false;
        }
        else
        {
            operateTog.isOn = true;
        }
        // Camera wheel move and rotate stay enabled only while this screen is active; OnDisable
        // turns them off.
        X_SingletonMonoBehaviour<MouseScrollWheel>.Instance.canMoveRotate = true;
    }

    /// <summary>
    /// 判断样板间是否已经加载过
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    private bool isLoadedScene(model_sample_room _data)
    {
        // Looks the scene up by the room's scene_name. A scene that isn't loaded gives isLoaded
        // false, so the room is built.
        return UnityEngine.SceneManagement.SceneManager.GetSceneByName(_data.scene_name).isLoaded;
    }

    public override async void Init()
    {
        base.Init();

        var result = mCommand.MsgBody() as MsgBody_Sample;

        // When there is nothing to load, or the room's scene is already up, the overlay is set to
        // full (1) and no rebuild happens.
        if (result == null || result.msr == null || isLoadedScene(result.msr)) //如果已经加载过，就不再重复加载
        {
            if (mesb)
            {
                mesb.SetScrollFloat(1);
            }
            return;
        }

        if (mesb && mesb.transform.childCount > 0)
        {
            mesb.transform.GetChild(0).gameObject.SetActive(true);
        }

        data = result.msr; //保存room做标记，退出就删除
        // The short waits let the loading child and the title update before the room build begins.
        await new WaitForSeconds(0.01f);

        OnLoad(result);

        // Setting this to false puts the manager back to TransformOperation.None for the newly
        // loaded room.
        operateTog.isOn = false;

        //加载样板间数据
        X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleData = result.ms;
        X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleRoomData = result.msr;
        await new WaitForSeconds(0.01f);
        // The progress callback checks mesb on each call, so a room still builds when there is no
        // overlay.
        X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.CreateSampleRoom(result.msr, false, f => { if (mesb) mesb.SetScrollFloat(f); });
        
    }

    private void sb(float f)
    {
        mesb.SetScrollFloat(f);
    }

    /// <summary>
    /// Builds the title from the room name and the sample area: name "A" with area 90 gives "A
    /// 90㎡". If the room is null but the sample isn't, the area is appended to whatever text the
    /// title already held.
    /// </summary>
    private void OnLoad(MsgBody_Sample msg)
    {
        if (msg.msr != null)
        {
            title.text = (msg.msr.name);
        }

        if (msg.ms != null)
        {
            title.text = title.text + "  " + msg.ms.area +"㎡";
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Lambda listeners can't be removed by reference, so those buttons are cleared with
        // RemoveAllListeners, while method-group handlers are removed one by one.
        returnBtn.onClick.RemoveAllListeners();
        qingDanBtn.onClick.RemoveListener(QingDanBtnOnclick);
        manYouBtn.onClick.RemoveListener(ManYouBtnOnclick);
        flatLayoutBtn.onClick.RemoveListener(FlatLayoutBtnOnclick);
        replaceBtn.onClick.RemoveListener(ReplaceBtnOnclick);
        detailsBtn.onClick.RemoveListener(DetailsBtnOnclick);
        moveBtn.onClick.RemoveAllListeners();
        AssignSys.RemoveAt<Vector3>("SetOperateGroupPosition", SetOperateGroupPosition);

        deleteBtn.onClick.RemoveAllListeners();
        reversalBtn.onClick.RemoveAllListeners();
        saveBtn.onClick.RemoveAllListeners();
        productHallBtn.onClick.RemoveAllListeners();
        personalBtn.onClick.RemoveAllListeners();
        copyBtn.onClick.RemoveAllListeners();

        operateTog.onValueChanged.RemoveAllListeners();

        jiajuTog.onValueChanged.RemoveAllListeners();
        jiancaiTog.onValueChanged.RemoveAllListeners();
        shareBtn.onClick.RemoveAllListeners();
        AssignSys.RemoveAt("QuitDiyGoodsSelectTog", ClearTog);
        YangbanjianTog.onValueChanged.RemoveAllListeners();

        undoBtn.onClick.RemoveAllListeners();
        redoBtn.onClick.RemoveAllListeners();

        rectTog.onValueChanged.RemoveAllListeners();

        // Scale display and the rotate handle are switched off when leaving, whatever state
        // rectTog left them in.
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.IsShowScale = false;
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.SetRotateObjEnabel(false);

        shareSrmBtn.onClick.RemoveAllListeners();
        sureBtn.onClick.RemoveAllListeners();
        exitBtn.onClick.RemoveAllListeners();
        isAdsorptionTog.onValueChanged.RemoveAllListeners();
        X_SingletonMonoBehaviour<MouseScrollWheel>.Instance.canMoveRotate = false;
    }

    /// <summary>
    /// 退出按钮
    /// </summary>
    public void ReturnBtnOnclick(System.Action action = null)
    {
        // Closes the joystick, hands the optional action to DiyReturn, and clears the undo history
        // together with the goods it refers to. It then steps the UI enter stack back with Undo.
        AssignSys.Invoke("JoystickOpen", false, AssignSys.ACDT.Default, 3f);
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.DiyReturn(action);
        X_SingletonMonoBehaviour<MyCommandStack>.Instance.Clear();
        // The room's goods go with it (the 2D and 3D goods, and a goods still selected).
        AssignSys.Invoke("MessengeType.CLEAR_ALL_GOODS", AssignSys.ACDT.Default, 3f);
        AssignSys.Invoke("CLEAR_ALL_GOODS", AssignSys.ACDT.Default, 3f);

        X_Singleton<X_UIEnterMgr>.Instance.Undo();
    }

    /// <summary>
    /// 清空商品列表中toggle状态
    /// </summary>
    void ClearTog()
    {
        jiajuTog.isOn = false;
        jiancaiTog.isOn = false;
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="obj">服务器返回数据</param>
    private void SaveCallback(object obj)
    {
        // A null reply shows a save-failed notice. A 200 reply refreshes each returned room row
        // and the sample in the local tables and makes them the current selection, with the first
        // returned room becoming selectSampleRoomData. Any other code shows nothing.
        if (obj == null)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示","保存失败！"), null, null);
        }
        else
        {
            HTTPPacketAck<JH_HttpIf.DiySampleAdd.AckData> ack = JsonConvert.DeserializeObject<HTTPPacketAck<JH_HttpIf.DiySampleAdd.AckData>>(obj.ToString());
            if (ack.code == 200)
            {
                for (int i = 0; i < ack.data.sample_room.Count; i++)
                {
                    X_SingletonMonoBehaviour<X_SqlMgr>.Instance.RefreshSampleRoomTable(ack.data.sample_room[i]);
                }
                X_SingletonMonoBehaviour<X_SqlMgr>.Instance.RefreshSampleTable(ack.data.sample);
                X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleData = ack.data.sample;
                X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleRoomData = ack.data.sample_room[0];
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "保存成功！"), null, null);
            }
        }
    }

    void ShareCallback(List<object> obj)
    {
        // Only the first element of the reply is read. On code 200 a shared notice is shown and
        // the share panel closes; other codes show nothing.
        if (obj == null || obj[0] == null)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "分享失败！"), null, null);
            return;
        }

        var str = obj[0].ToString();
        var ack = JsonConvert.DeserializeObject<HTTPPacketAck<string>>(str);
        if (ack.code == 200)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "已分享！"), null, null);
            if (shareObj.activeInHierarchy)
            {
                shareObj.SetActive(false);
            }
        }

    }

    /// <summary>
    /// 暂时关闭！！！
    /// </summary>
    void ReplaceBtnOnclick()
    {
        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示","该功能暂时关闭！"), null, null);
    }

    /// <summary>
    /// 改变商品操作组位置坐标
    /// </summary>
    /// <param name="pos"></param>
    void SetOperateGroupPosition(Vector3 pos)
    {
        // Shows the operation group for the current selection. The share button appears only when
        // the selected goods has a valid source_url_web.
        operateGroupTrans.gameObject.SetActive(true);

        model_goods goodsData = X_SingletonMonoBehaviour<TransfromMgr>.Instance.GetSelectGoodsData();

        if (goodsData != null && GameObjectEx.IsValid(goodsData.source_url_web))
        {
            shareBtn.gameObject.SetActive(true);
        }
        else
        {
            shareBtn.gameObject.SetActive(false);
        }
    }

    void DetailsBtnOnclick()
    {
        GameObject go = X_SingletonMonoBehaviour<TransfromMgr>.Instance.GetSelectObj;
        model_goods goodsData = X_SingletonMonoBehaviour<TransfromMgr>.Instance.GetSelectGoodsData();
        // A notice is shown and the method returns when nothing is selected, when the selection
        // has no goods data, or when GetSourceUrl for the room gives null or "". Otherwise the
        // goods details panel opens in landscape with an empty callback.
        if (go == null ||
            (go && (goodsData == null || X_SqlMgr.GetSourceUrl(data) == "" || X_SqlMgr.GetSourceUrl(data)==null)))
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "没有找到资源！"), null, null);
            return;
        }
        var msg = new UI_GoodsDetails.GoodsDetailsMode(go, goodsData,()=> {


        });

        new X_UIDo().Message("ui_goodsdetails", msg)
                     .UISet(false, false, true).UISetScreenOri(ScreenOrientation.LandscapeLeft)
                     .UIInit(X_UIAnchorType.stretchAll
                     , X_UIHierarchyType.panel, X_UIMoveType.Default).UIEnter(true).Del();

    }

    /// <summary>
    /// 清单
    /// </summary>
    void QingDanBtnOnclick()
    {
        // The order list is a child UI on this screen, so it is only activated.
        uI_Diy3DOrder.gameObject.SetActive(true);
    }


    /// <summary>
    /// 漫游
    /// </summary>
    void ManYouBtnOnclick()
    {
        // Roaming opens the joystick panel in landscape; ReturnBtnOnclick later sends
        // "JoystickOpen" with false.
        new X_UIDo().Message("ui_joystick", null)
             .UISet(false, true).UISetScreenOri(ScreenOrientation.LandscapeLeft)
             .UIInit(X_UIAnchorType.stretchAll
             , X_UIHierarchyType.panel, X_UIMoveType.Default).UIEnter(true).Del();
    }

    /// <summary>
    /// 平铺布局
    /// </summary>
    void FlatLayoutBtnOnclick()
    {

    }

    void OnIsAdp(bool b)
    {
        // Snapping is kept in ShowDistance; this toggle only forwards its value there.
        X_SingletonMonoBehaviour<ShowDistance>.Instance.IsAdsorption = b;
    }

    void OnRectTog(bool b)
    {
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.IsShowScale = b;
    }

    public void OnProjectNameBoxSure(string cn)
    {
        //当前名字
        string currName = cn;
        // GameObjectEx.IsValid rejects a blank name with a notice before anything is captured.
        if (!GameObjectEx.IsValid(currName))
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "名称不能空白！"), null, null);
            return;
        }
        // The timestamp is parsed into an int and becomes both the new sample_room_id and the
        // image name. For example, a saveId of 12345 gives images "12345_imgCD.jpg". int.Parse
        // throws if the stamp's text does not fit an int.
        int saveId = int.Parse(UTool.GetTimeStamp(true).ToString());
        Debug.Log("保存id...." + saveId);
        // The UI is hidden for the screenshot and shown again first thing in the callback, so it
        // comes back even when the capture fails.
        X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetUIDisplay(false,true);
        X_SingletonMonoBehaviour<CaptureSetting>.Instance.CaptureTex((t) =>
        {
            X_SingletonMonoBehaviour<X_WindowManager>.Instance.SetUIDisplay(true,false);
            if (t == null)
            {
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "保持图片失败！"), null, null);
                return;
            }

            //保存数据
            model_sample_room msrNew = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleRoomData;
            // The selected room object itself is changed in place: it gets the new id, is_mine 1
            // and the given name, so saving inserts a new row rather than replacing the old one.
            msrNew.sample_room_id = saveId;

            msrNew.is_mine = 1; //标识为我的样板间
            msrNew.name = currName; //名称
            msrNew.images = saveId + "_imgCD.jpg";

            SaveSampleRoom(msrNew);
            string savePath = UTool.GetDirectory(UTool.Directory_Scene, "catch image") + msrNew.images;
            // The JPG is written to the scene directory's "catch image" folder under the name just
            // stored in images.
            FileUtil.FileSavePngFile(t.EncodeToJPG(), savePath, "", null);
        });
    }

    /// <summary>
    /// 保存方案 更新db 数据库
    /// </summary>
    /// <param name="msrNew"></param>
    public void SaveSampleRoom(model_sample_room msrNew)
    {
        // Each goods in DrawerMgr.listGoods is tagged with the room that contains its 3D position
        // and turned into a placement config; goods whose config comes back null are skipped.
        PlaceRoomGoodsInfo config = new PlaceRoomGoodsInfo();
        foreach (Goods g in DrawerMgr.Instance.listGoods)
        {
            RoomNameClass roomName = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.GetRoomInfo(g.pos3d);

            GoodsPlaceCfg gCongfig = Goods.ToPlaceCfg(g, roomName); 

            if (gCongfig != null) config.goodsList.Add(gCongfig);
        }

        // The config id is the selected room's sample_id turned into a string, which ties it to
        // the sample rather than to the room being saved.
        config.id = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.selectSampleRoomData.sample_id + "";

        config.textureDic = X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.textureDic;

        string goods_config = null;
        // The whole layout, goods list and texture dictionary, is stored as one JSON string in
        // goods_config.
        goods_config = JsonConvert.SerializeObject(config);

        msrNew.goods_config = goods_config;

        // InsertOrReplace keys on the record, so a room saved again with the same sample_room_id
        // overwrites its previous row.
        X_SingletonMonoBehaviour<X_SqlMgr>.Instance.InsertOrReplace(msrNew);

        // The success notice and closing the name box follow the local write in every case.
        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "保存成功！"), null, null);

        ProjectNameBox.SetActive(false);
    }
}
