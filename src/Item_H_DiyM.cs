/*
 * Shows one saved design (a sample room) in a list: its name, date, preview image, and a summary
 * line built from room type, style and area. Clicking the row or the edit button opens the design
 * in the designer through the parent PT_Diy. ctrlB toggles a control panel, and a per-frame
 * coroutine closes that panel after a countdown. Delete asks for confirmation, then removes the
 * room and reloads the parent list.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///我的设计灵感列表选项 
/// </summary>
public class Item_H_DiyM : Item_H
{
    public RawImage img;
    public Text objName, mes,date;

    public Button ctrlB;
    public GameObject ctrlObj;
    public Button delB,editB,shareB;

    model_sample_room msr;
    model_sample ms;

    /// <summary>
    /// Holds the countdown coroutine so that OnDisable can stop it. OnEnable starts a fresh one
    /// each time.
    /// </summary>
    Coroutine closeCtrlCoroutine;

    void Start()
    {

    }

    void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(Enter3D);

        // Opening the panel resets closeCtrl to 10. At 0.02 per frame, that keeps it open for
        // about 500 frames.
        ctrlB.onClick.AddListener(()=> {
            bool b = !ctrlObj.gameObject.activeInHierarchy;
            ctrlObj.gameObject.SetActive(b);
            if (b)
            {
                closeCtrl = 10;
            }
        });

        delB.onClick.AddListener(OndelB);
        editB.onClick.AddListener(OneditB);
        shareB.onClick.AddListener(OnshareB);

        closeCtrlCoroutine = StartCoroutine(CloseCtrlObjIE());
    }

    void OnDisable()
    {
        // OnEnable adds these listeners again each time, so removing them here stops handlers from
        // piling up over repeated enables.
        GetComponent<Button>().onClick.RemoveAllListeners();
        ctrlB.onClick.RemoveAllListeners();

        delB.onClick.RemoveAllListeners();
        editB.onClick.RemoveAllListeners();
        shareB.onClick.RemoveAllListeners();

        if (closeCtrlCoroutine != null)
        {
            StopCoroutine(closeCtrlCoroutine);
            closeCtrlCoroutine = null;
        }
    }

    async public override void Init<T>(T t)
    {
        await new WaitForSeconds(0.01f);

        msr = t as model_sample_room;
        if (msr != null)
        {
            objName.text = msr.name;
            date.text = RectTool.UnixTimeToDate_B(msr.version);
            LoadImg();
            //mes
            var _list = new List<string>();
            // Known category ids map to room-type labels. Any other id falls back to the generic
            // label.
            switch (msr.sample_room_cid)
            {
                case 3:
                    _list.Add("客餐厅");
                    break;
                case 338:
                    _list.Add("卧室");
                    break;
                case 350:
                    _list.Add("全屋");
                    break;
                default:
                    _list.Add("其它");
                    break;
            }

            // The sample supplies the style and area. If no sample is found, the summary holds
            // only the room type.
            ms = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleById_S(msr.sample_id);
            if (ms != null)
            {
                var _s = X_SqlMgr.RectStringCET(ms.style);
                // Style goes first only if it is not blank once spaces are removed. This gives,
                // for example, "style丨type丨80㎡".
                if ((_s.Replace(" ", "")).IsValid())
                    _list.Insert(0, _s);

                _list.Add(ms.area + "㎡");
            }

            var _rl = "";
            // Joins the parts with 丨, putting the separator before every part except the first.
            for (int i = 0; i < _list.Count; i++)
            {
                if (i > 0) _rl += "丨";

                _rl += _list[i];
            }

            mes.text = _rl;
        }
    }

    /// <summary>
    /// Countdown read by CloseCtrlObjIE. It starts at 0 and is reset to 10 when the panel opens.
    /// </summary>
    float closeCtrl = 0;
    IEnumerator CloseCtrlObjIE()
    {
        while (true)
        {
            yield return 0;

            // The panel is hidden only while closeCtrl is in (-1, 0], which lasts about 50 frames.
            // After that the value keeps falling, and this check closes nothing until ctrlB resets
            // it.
            if (closeCtrl>-1&&closeCtrl<=0)
                if (ctrlObj.gameObject.activeInHierarchy)
                    ctrlObj.gameObject.SetActive(false);

            closeCtrl-=0.02f;
        }
    }

    void OndelB()
    {
        // Ids of -1 or below are skipped. Otherwise, once confirmed, the room is deleted, a notice
        // is shown, and the parent PT_Diy, if there is one, reloads the list.
        if (msr.sample_room_id > -1)
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "是否确认删除？"),
                                                               () =>
                                                               {
                                                                   X_SingletonMonoBehaviour<X_SqlMgr>.Instance.DeleteSampleroom(msr.sample_room_id);

                                                                    X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "已删除！"));

                                                                   //刷新我的设计列表
                                                                   if (GetComponentInParent<PT_Diy>())
                                                                       GetComponentInParent<PT_Diy>().LoadMy();
                                                               },
                                                               () => { });

    }

    void OneditB()
    {
        Enter3D();
    }

    void OnshareB()
    {
        X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "暂时关闭此功能！"));
    }

    void LoadImg()
    {
        // Queues the preview load with TaskMgr under this item's id. The texture is assigned only
        // if the image loaded and the RawImage still exists.
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Scene, "catch image", msr.images
           , (sp) =>
           {
               if (sp != null && img != null)
               {
                   img.texture = sp;
                   sp = null;
               }
           }, false)); // by its file name, as UI_CustomDesign saves the capture
    }

    /// <summary>
    /// Passes both the room and its sample to the parent PT_Diy. ms is null if the lookup in Init
    /// found nothing or if Init has not yet finished.
    /// </summary>
    void Enter3D()
    {
        //编辑3D
        if (GetComponentInParent<PT_Diy>())
            GetComponentInParent<PT_Diy>().EnterDesign(msr,ms);
    }
}
