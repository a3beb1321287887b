/*
 * Detail panel for one goods item. Enabling it slides the panel to X 0 while fading its graphics
 * in, then fills the name, brand, price and size texts and loads the image for the model_goods set
 * by Init. Disabling it slides and fades the panel out and deactivates the object when the tween
 * ends. Init must be called before the object is enabled, because OnEnable reads model_Goods at
 * once. The 3D button hands the goods to UI_DIY_Furniture found among the parents.
 */
using DG.Tweening;

using Newtonsoft.Json;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class Item_PutGoodsCase : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of every fade and slide.
    /// </summary>
    public float time = .3f;
    /// <summary>
    /// Unique TaskMgr key for this panel's image loads.
    /// </summary>
    private long id = -1;

    public RawImage rawImage;
    public Text goodsName;
    public Text goodsSize;
    public Text brand;

    // 价格
    public Text price;

    /// <summary>
    /// 添加至 进入DIY模式
    /// </summary>
    public Button to3DBtn;

    public Button toColection;
    public Button toGouwuche;

    public GameObject panel;
    /// <summary>
    /// Anchored X the panel slides back to on Close.
    /// </summary>
    public float startPos;
    model_goods model_Goods;
    private void Awake()
    {
        id = UTool.NewId;
    }
    private void OnEnable()
    {
        ToLoad();
        // Listeners are added on every enable and cleared in OnDisable, so repeated toggling does
        // not stack handlers.
        to3DBtn.onClick.AddListener(ToGoods3D);
        toColection.onClick.AddListener(ToColection);
        toGouwuche.onClick.AddListener(ToGouwuche);
    }

    private void OnDisable()
    {
        Close();
        to3DBtn.onClick.RemoveAllListeners();
        toColection.onClick.RemoveAllListeners();
        toGouwuche.onClick.RemoveAllListeners();
    }

    public void Init(model_goods _model_Goods)
    {
        model_Goods = _model_Goods;
    }
    void ToLoad()
    {
        Open();
        Reset(model_Goods);
    }
    public void Reset(model_goods _model_Goods)
    {
        model_Goods = _model_Goods;
        // Names of 14 or more characters show their first 11 plus "...". A 20-character name shows
        // 11 characters; a 13-character name shows in full.
        if (model_Goods.name.Length < 14)
            goodsName.text = "名称：" + model_Goods.name;
        else
            goodsName.text = "名称：" + model_Goods.name.Substring(0, 11) + "...";
        // The unknown-brand label stays unless X_SqlMgr.RectStringCET turns the brand into a valid
        // string.
        brand.text = "品牌：未知";
        var s = X_SqlMgr.RectStringCET(model_Goods.brand);
        if (s.IsValid())
        {
            brand.text = "品牌：" + s;
        }
        // The price Text is optional and is skipped when unassigned.
        if (price)
            price.text = "价格：" + Escape.EscToSellPrice((float)model_Goods.sell_price);
        goodsSize.text = "尺寸：" + model_Goods.length + "*"
           + model_Goods.width + "*"
           + model_Goods.height + "(mm)";
        LoadImg();
        CheckCollected();
    }
    void ToGoods3D()
    {
        // Acts only when a UI_DIY_Furniture exists above this object.
        if (GetComponentInParent<UI_DIY_Furniture>())
            GetComponentInParent<UI_DIY_Furniture>().OnClickGoods(model_Goods);
    }

    void ToColection()
    {
    }
    void SaveCallback(List<object> str)
    {
        // A null first element re-enables the collect button. A code of 200 shows a message and
        // switches the ButtonX state; other codes leave the button as it is.
        if (str[0] == null)
        {
            toColection.GetComponent<Button>().interactable = true;
            return;
        }
        HTTPPacketAck<string> json = JsonConvert.DeserializeObject<HTTPPacketAck<string>>(str[0].ToString());
        if (json.code == 200)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "收藏成功"));
            toColection.GetComponent<ButtonX>().OnChanged(true);
        }
    }
    void ToGouwuche()
    {
    }
    void GWCCallback(List<object> s)
    {
    }
    void CheckCollected()
    {
        GetComponentInParent<UI_DIY_Furniture>().colletionGoodsList.Find((a) => { return a.goods_id == model_Goods.goods_id; });
    }
    void Open()
    {
        // Every Graphic is first set to alpha 0 instantly and then faded to 1, so the fade always
        // starts from transparent.
        var s = panel.GetComponentsInChildren<Graphic>();
        for (int i = 0; i < s.Length; i++)
        {
            s[i].DOFade(0, 0);
        }
        for (int i = 0; i < s.Length; i++)
        {
            s[i].DOFade(1, time);
        }
        panel.GetComponent<RectTransform>().DOAnchorPosX(0, time);
    }
    public void Close()
    {
        var s = panel.GetComponentsInChildren<Graphic>();
        foreach (var item in s)
        {
            item.DOFade(0, time);
        }
        // Deactivation and the parent's SetOnBGHide(0) wait until the slide tween completes.
        panel.GetComponent<RectTransform>().DOAnchorPosX(startPos, time).OnComplete(() =>
        {
            if (GetComponentInParent<UI_DIY_Furniture>())
                GetComponentInParent<UI_DIY_Furniture>().SetOnBGHide(0);
            gameObject.SetActive(false);

        });
    }

    void LoadAgain()
    {
        // Retries the image only while no texture is set.
        if (rawImage.texture == null)
            LoadImg();
    }
    void LoadImg()
    {
        // The image is cached under the goods_id as a string. The callback ignores a null texture
        // and a RawImage that no longer exists.
        TaskMgr.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods, model_Goods.goods_id + "",
            model_Goods.images, (sp) =>
        {
            if (sp != null && rawImage != null)
            {
                rawImage.texture = sp;
                sp = null;
            }
        }));
    }
}
