/*
 * Popup that shows a QR image for one goods item. Init stores the item and starts loading the
 * image, and the close button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ScanShare : X_UIBase

{
    public const string UIName = "ui_scanshare";

    public Button closeBtn;
    public RawImage qrImg;

    private model_goods data;

    protected override void OnEnable()
    {
        base.OnEnable();

        closeBtn.onClick.AddListener(() => Destroy(gameObject));
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        closeBtn.onClick.RemoveAllListeners();
    }

    public void Init(model_goods _data)
    {
        data = _data;

        // Passes the goods directory, the id as key and a URL built from AppConst.URL and the id.
        // A null texture leaves qrImg unchanged.
        StartCoroutine(ImageLoad.LoadImageIE(UTool.Directory_Goods,
             data.goods_id.ToString(),
            AppConst.URL + "/goods/qr/id/" + data.goods_id.ToString(),
            (Texture2D sp) =>
            {
                if (sp != null)
                {
                    qrImg.texture = sp;
                }
            }, true));

    }
}
