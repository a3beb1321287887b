/*
 * An AR goods entry that, after Init, loads the goods thumbnail and checks whether the model file
 * already sits in the goods folder. If it does not, a progress button downloads it on demand.
 * Clicking the entry asks ARMgr to place the goods, passing the downloaded model object if one is
 * held. The icon shows puttingSprite until PutObj's callback restores the sprite captured in
 * Start. loadedGoods and loadGT track finished and requested downloads, and TexOrModel marks goods
 * of place 5 or 6, which are never downloaded.
 */
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Item_H_ARGoods : Item_H
{
    public RawImage rawImage;
    public Image on;
    public Text objName;
    public GameObject loading;
    public Image loadImg;
    public Text loadT;
    public Button jingdu;

    public Sprite puttingSprite;

    private model_goods model_Goods;
    /// <summary>
    /// Stays -1 until Init sets it after the delay, and Puting ignores clicks until then.
    /// </summary>
    public int gid = -1;
    private bool loadedGoods = false;
    private bool TexOrModel = false;
    private string url = "";
    private Sprite oldSprite;
    private GameObject currObj = null;

    //是否已经请求模型下载和中
    private bool loadGT = false;

    private void Start()
    {
        oldSprite = on.sprite;
    }

    public override async void Init<T>(T t)
    {
        base.Init(t);
        await new WaitForSeconds(0.01f);
        model_Goods = t as model_goods;
        gid = model_Goods.goods_id;
        // Runs before the image load, so the download button matches what is on disk for this
        // goods.
        CheckLoaded();
        rawImage.texture = null;
        url = model_Goods.images;
        if (url.IsValid())
        {
            LoadImg();
        }
    }

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            Puting();
        });
        jingdu.onClick.AddListener(LoadGoods);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
        jingdu.onClick.RemoveListener(LoadGoods);
    }

    #region 检查是否已经下载资源在本地
    private void CheckLoaded()
    {
        try
        {
            if (model_Goods.place == 5 || model_Goods.place == 6)
            {
                TexOrModel = true;
            }
            else
            { 
                TexOrModel = false;
            }
            if (!TexOrModel)
            {
                string modelName = UTool.GetFileNamePrefix(X_SqlMgr.GetSourceUrl(model_Goods));
                string path = UTool.GetDirectory(UTool.Directory_Goods, model_Goods.goods_id.ToString()) + modelName;
                if (File.Exists(path))
                {
                    jingdu.gameObject.SetActive(false);
                    loadedGoods = true;

                    //如果已经下载，也视为请求过
                    loadGT = true;
                }
                else
                {
                    jingdu.gameObject.SetActive(true);
                    loadedGoods = false;

                    //如果未下载，标记请求状态为false;
                    loadGT = false;
                }
            }
            else
            {
                jingdu.gameObject.SetActive(false);
            }
        }
        catch
        {
            // Any exception while building the path hides the download button and leaves
            // loadedGoods and loadGT as they were.
            jingdu.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 根据需求下载

    //点击请求模型
    private void LoadGoods()
    {
        //如果是贴花不能下载，如果已经开始请求了，那就不请求了，如果没地址不能下载
        if (TexOrModel || loadGT || !X_SqlMgr.GetSourceUrl(model_Goods).IsValid())
        {
            return;
        }
        //标记请求状态为true
        loadGT = true;
        loading.SetActive(true);
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, HttPItemX.LoadGoodsModel(model_Goods, (f) =>
        {
            // Progress f runs 0 to 1 and is shown as a rounded percent, e.g. 0.456 shows 46%.
            loadImg.fillAmount = f;
            loadT.text = Mathf.RoundToInt(f * 100) + "%";
        }, null, (obj) =>
        {
            loading.SetActive(false);
            currObj = obj;
            loadedGoods = true;
            on.enabled = true;
            jingdu.gameObject.SetActive(false);

            // The hidden button is what blocks a second request after success; if this callback
            // never runs, loadGT stays true and later clicks return early.
            loadGT = false;
        }));
    }
    #endregion

    #region 放置ar
    public void Puting()
    {
        if (gid == -1)
        {
            return;
        }
        if (!ARMgr.CanCreateGoodsObj)
        {
            return;
        }
        // When CanCreateGoodsObj is false the icon is left unchanged.
        on.sprite = puttingSprite;
        LoadObjToAr();
    }   
    
    private void LoadObjToAr()
    {
        // currObj is null unless this entry downloaded the model itself, including when the file
        // was already on disk.
        X_SingletonMonoBehaviour<ARMgr>.Instance.PutObj(new ArGoodsMes(model_Goods, currObj), () =>
        {
            on.sprite = oldSprite;
        });
    }
    #endregion

    public model_goods GetSelectedData()
    {
        return model_Goods;
    }

    #region 加载贴图
    private void LoadImg()
    {
       X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, 
            ImageLoad.LoadImageIE(UTool.Directory_Goods, gid.ToString(), url, (sp) =>
            {
                if (sp != null && rawImage != null)
                {
                    rawImage.texture = sp;
                    sp = null;
                }
            }));
    }
    #endregion

    private void SetSize()
    {
        Vector2 size0 = rawImage.transform.parent.GetComponent<RectTransform>().rect.size;
        Vector2 size = rawImage.GetComponent<RectTransform>().rect.size;
        // Scales to match the side with the smaller ratio so the image covers the parent, with no
        // size check first; e.g. 50x25 in 100x100 becomes 200x100.
        Vector2 vv = size.x / size0.x > size.y / size0.y ? size * size0.y / size.y : size * size0.x / size.x;
        rawImage.GetComponent<RectTransform>().sizeDelta = vv;
    }
}
