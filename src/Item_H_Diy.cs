/*
 * A sample-room entry that, after a short delay, shows the room name and picture from a
 * model_sample_room. It looks up the room's sample to show the area in square metres. On click it
 * hands both records to an enclosing PT_Diy.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Item_H_Diy : Item_H
{
    public RawImage img;
    public Text objName;
    public Text size;

    private model_sample_room msr;
    private model_sample ms;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(Enter3D);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public override async void Init<T>(T t)
    {
        await new WaitForSeconds(0.01f);
         msr = t as model_sample_room;
        // Any other argument leaves the entry unchanged, and a click then passes the earlier or
        // null records.
        if (msr == null)
        {
            return;
        }
        objName.text = msr.name;
        LoadImg();
        ms = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleById_S(msr.sample_id);
        if (ms != null) 
        {
            size.text = ms.area + "㎡";
        }
    }

    private void LoadImg()
    {
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id,
            ImageLoad.LoadImageIE(UTool.Directory_Scene, msr.sample_id.ToString(), msr.images, (sp) =>
            {
                if (sp != null && img != null)
                {
                    img.texture = sp;
                    sp = null;
                }
            }));
    }

    private void Enter3D()
    {
        if (GetComponentInParent<PT_Diy>())
        {
            GetComponentInParent<PT_Diy>().EnterDesign(msr, ms);
        }
    }
}
