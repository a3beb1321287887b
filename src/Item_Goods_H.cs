/*
 * A goods list entry that resets its labels, waits briefly, then fills name and price from a
 * model_goods and fetches its picture through TaskMgr under the goods id. Clicking the entry
 * passes the model to the parent PT_Goods. A download path queues the model through HttPItemX and
 * hides the download button on success.
 */
using LitJson;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Item_Goods_H : Item_H
{
    public RawImage rawImage;
    public Text goodsName;
    public Text goodsIntro;
    public Text goodsPrice;
    public Button download;
    public Text goodsSimilar;

    private bool isDownload = false;
    private model_goods mg;

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GetComponentInParent<PT_Goods>().OnClickGoods(mg, false);
        });
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public override async void Init<T>(T _model_Goods)
    {
        Clear();
        // Init is async void, so the caller returns before mg is set; a click during the delay
        // passes whatever mg still holds, which is null on first use.
        await new WaitForSeconds(0.02f);
        // T must be model_goods, because any other type leaves mg null.
        mg = _model_Goods as model_goods;
        LoadMes();
    }

    private void LoadMes()
    {
        // Names up to 17 characters show in full, and longer ones are cut to the first 11 plus
        // "...", e.g. a 20-character name shows 14 characters.
        if (mg.name.Length < 18)
        {
            goodsName.text = mg.name;
        }
        else
        {
            goodsName.text = mg.name.Substring(0, 11) + "...";
        }
        if (goodsPrice)
        {
            goodsPrice.text = Escape.EscToSellPrice((float)mg.sell_price, true, false);
        }
        if (goodsIntro)
        {
            goodsIntro.text = "";
        }
        if (goodsSimilar)
        {
            goodsSimilar.text = "";
        }
        if (mg.images.IsValid())
        {
            LoadImg();
        }
        else
        {
            rawImage.texture = null;
        }
    }

    private void Clear()
    {
        if (rawImage)
        {
            rawImage.texture = null;
        }
        if (goodsName)
        {
            goodsName.text = "-";
        }
        if (goodsPrice)
        {
            goodsPrice.text = "-";
        }
        if (goodsIntro)
        {
            goodsIntro.text = "-";
        }
        if (goodsSimilar)
        {
            goodsSimilar.text = "";
        }
    }

    private IEnumerator TestObj()
    {
        // Places 5 and 6, and goods without an Android source URL, leave the download button
        // untouched.
        if (mg.place == 5 || mg.place == 6)
        {
            yield break;
        }
        if (!mg.source_url_android.IsValid())
        {
            yield break;
        }
        string fileName = UTool.GetFileNamePrefix(mg.source_url_android);
        // The button is shown only when the file named after the Android URL already exists in the
        // goods' folder.
        if (File.Exists(UTool.GetDirectory(UTool.Directory_Goods, mg.goods_id.ToString()) + fileName))
        {
            download.gameObject.SetActive(true);
            download.onClick.AddListener(DownloadObj);
        }
        else
        {
            download.gameObject.SetActive(false);
        }
    }

    private void DownloadObj()
    {
        // Nothing starts when TaskManager_Obj.Check_DicII(0, goods_id) returns false.
        if (!TaskManager_Obj.Check_DicII(0, mg.goods_id))
        {
            return;
        }
        TaskObj tObj = new TaskObj(0, mg.goods_id,300f);
        // The TaskObj is closed and the button hidden only when the load reports true; on false
        // both stay as they are.
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIEX(id, HttPItemX.LoadGoodsModel(mg, null, (b) => {
            if (b)
            {
                tObj.Close();
                download.gameObject.SetActive(false);
            }
        }), 2);
    }

    private void LoadImg()
    {
        // The picture is loaded into the goods directory under the goods id.
        X_SingletonMonoBehaviour<TaskMgr>.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods,
           mg.goods_id.ToString(), mg.images, (sp) =>
           {
               if (sp != null && rawImage != null)
               {
                   rawImage.texture = sp;
               }
           }));
    }
}
