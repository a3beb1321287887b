/*
 * Home-page list items: goods cards, sample-room cards and scrolling banner pages. Each wires its
 * Button when enabled and drops the listeners when disabled. Init fills the texts from the model
 * it is given and queues the picture load on TaskMgr under the item's id; the texture is set only
 * if both the loaded texture and the image are still there. Item_Page is both the base of the
 * banner items and the data Item_PageScroll copies from. The SetSize methods scale a picture,
 * keeping its aspect, until it covers its parent's rect on both axes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Application = UnityEngine.Application;
using UnityEngine.EventSystems;
using DG.Tweening.Core;

public class Item_H_Home : Item_H
{
    public RawImage img;
    public Text objName;
    public Text price;
    model_goods mg;
    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GetComponentInParent<PT_HomePage>().OnClickGoods(mg, false);
        });
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
        // Drops any image load still queued under this item's id.
        X_SingletonMonoBehaviour<TaskMgr>.Instance.RemoveIE(id);
    }
    public override async void Init<T>(T t)
    {
        // Placeholders come first, so a reused card never shows the previous goods while it waits;
        // a null model leaves them in place.
        Clear();
        await new WaitForSeconds(0.02f);
        mg = t as model_goods;
        if(null == mg)
        {
            return;
        }
        objName.text = mg.name;
        price.text = "¥:" + mg.sell_price;
        LoadImg();
    }
    void Clear()
    {
        objName.text = "-";
        price.text = "-";
        img.texture = null;
    }
    void LoadImg()
    {
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods, mg.goods_id.ToString(), mg.images, (sp) =>
        {
            if (null != sp && null != img)
            {
                img.texture = sp;
                sp = null;
            }
        }));
    }
    void SetSize()
    {
        Vector2 r = img.transform.parent.GetComponent<RectTransform>().rect.size;
        Vector2 s = img.GetComponent<RectTransform>().rect.size;
        // Example: a 200×100 parent and a 100×100 picture give 0.5 > 1, which is false, so the
        // scale is 200/100 and the size 200×200: the width fits and the height overflows.
        Vector2 b = s.x / r.x > s.y / r.y ? s * r.y / s.y : s * r.x / s.x;
        img.GetComponent<RectTransform>().sizeDelta = b;
    }
}
public class Item_H_Sample : Item_H
{
    public RawImage img;
    public Text objName;
    public Text intro;
    public Text saw;
    public Text zan;

    model_sample_room msr;
    model_sample ms;
    private void Start()
    {

    }
    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnToSampleDiy);
        zan.GetComponent<Toggle>().onValueChanged.AddListener((b) =>
        {
            if (b)
            {
                // A like adds one to the shown count and locks the toggle so it cannot be clicked
                // again.
                zan.text = (zan.text.ToInt() + 1).ToString();
                zan.GetComponent<Toggle>().interactable = false;
            }
        });
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
        zan.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
    }
    public override void Init<T>(T t)
    {
        msr = t as model_sample_room;
        if (null == msr)
        {
            img.texture = null;
            return;
        }
        ms = X_SingletonMonoBehaviour<X_SqlMgr>.Instance.GetSampleById_S(msr.sample_id);
        objName.text = msr.name;
        // Without a sample record the intro stays empty; otherwise it joins the style, the room
        // category and the area.
        intro.text = ms == null ? "" : (X_SqlMgr.RectStringCET(ms.style) + "丨" + X_SqlMgr.RectStringCET(msr.sample_room_cid) + "丨" + ms?.area + "㎡");
        // Views and likes are random numbers drawn on each Init, 10 to 59999 and 10 to 19999,
        // since Random.Range's int upper bound is exclusive.
        saw.text = UnityEngine.Random.Range(10, 60000).ToString();
        zan.text = UnityEngine.Random.Range(10, 20000).ToString();
        LoadImg();
    }
    void OnToSampleDiy()
    {
        this.GetComponentInParent<PT_Sample>().EnterDesign(msr, ms);
    }
    void LoadImg()
    {
        // The picture is filed under the sample id. It is taken from the sample when one is found,
        // else from the sample room.
        string nameKey = msr.sample_id.ToString(), imgstr = msr.images;
        if (ms != null)
        {
            imgstr = ms.images;
        }
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods, nameKey, imgstr, (sp) =>
        {
            if (null != sp && null != img)
            {
                img.texture = sp;
                sp = null;
            }
        }));
    }
}
public class Item_Page : Item_H
{
    public Texture tex;
    public string url;
    public string m_name;
    public string m_intro;
    public List<string> m_labels;
    public virtual void Init<T>(T t,Action<T> action = null)
    {

    }
    public void DoAct()
    {

    }
}
public class Item_PageScroll : Item_Page
{
    public RawImage img;
    public Text objName;
    public Text intro;
    public UI_MesA uimes;
    model_goods mg;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (GetComponentInParent<PT_HomePage>())
            {
                // This passes the component's own url, which Init does not copy from the Item_Page
                // it reads.
                GetComponentInParent<PT_HomePage>().ToTuiJian(url);
            }
        });
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public override void Init<T>(T t,Action<T> action)
    {
        // t is read as an Item_Page that carries the picture, name, intro and labels; the action
        // argument is not used.
        Item_Page ip = t as Item_Page;

        img.texture = ip.tex;
        objName.text = ip.m_name;
        intro.text = ip.m_intro;

        uimes.Init(ip.m_labels);
    }
    void LoadImg()
    {
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods, mg.goods_id.ToString(), mg.images, (sp) =>
        {
            if (null != sp && null != img)
            {
                img.texture = sp;
                // Native size comes first, so SetSize starts from the picture's own pixel size.
                img.SetNativeSize();
                SetSize();
                sp = null;
            }
        }));
    }
    void SetSize()
    {
        Vector2 r = img.transform.parent.GetComponent<RectTransform>().rect.size;
        Vector2 s = img.GetComponent<RectTransform>().rect.size;
        Vector2 b = s.x / r.x > s.y / r.y ? s * r.y / s.y : s * r.x / s.x; 
        img.GetComponent<RectTransform>().sizeDelta = b;
    }
}
public class Item_PageScrollWeb : Item_Page
{
    public RawImage rawImage;
    string imgurl;
    Action<string> actUrl;
    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            actUrl?.Invoke(url);
        });
    }
    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Only the texture of the given Item_Page is taken; url, callback and size stay as they were.
    /// </summary>
    public override void Init<T>(T ip,Action<T> _actUrl = null)
    {
       Item_Page ipa = ip as Item_Page;
        rawImage.texture = ipa.tex;
    }

    public void Init(Texture _img,string _url = null, Action<string> _actUrl = null)
    {
        url = _url;
        actUrl = _actUrl;
        rawImage.texture = _img;
        SetSize(new Vector2(_img.width, _img.height));
    }

    public void Init(string _imgurl, Action<string> _actUrl = null,string _url = null)
    {
        url = _url;
        actUrl = _actUrl;
        // url and callback are set before this check, so a repeat call with the same address
        // changes only them and keeps the loaded texture.
        if (imgurl == _imgurl)
        {
            return;
        }
        imgurl = _imgurl;
        if (imgurl.IsValid())
        {
            LoadImg();
        }
        else
        {
            // The address is remembered even when it fails IsValid, so a later call with that
            // address does not clear or reload again.
            rawImage.texture = null;
        }
    }

    public void ShowOrHide(bool b)
    {
        // SetActive is skipped when the image is already in the requested state.
        if (rawImage.gameObject.activeInHierarchy != b)
        {
            rawImage.gameObject.SetActive(b);
        }
    }
    void LoadImg()
    {
        // Every banner files its picture in the cache folder under the one name "PageScrollWeb".
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Cache, "PageScrollWeb", imgurl, (sp) =>
        {
            if (null != sp && null != rawImage)
            {
                rawImage.texture = sp;
                // The size comes from the texture's pixels rather than from the rect.
                SetSize(new Vector2(sp.width, sp.height));
            }
        }));
    }
    void SetSize(Vector2 _size)
    {
        Vector2 r = rawImage.transform.parent.GetComponent<RectTransform>().rect.size;
        Vector2 s = _size;
        Vector2 b = s.x / r.x > s.y / r.y ? s * r.y / s.y : s * r.x / s.x;
        rawImage.GetComponent<RectTransform>().sizeDelta = b;
    }
}
