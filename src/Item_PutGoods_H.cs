/*
 * List cell for one goods item inside a ScrollRect_X. Init shows the item's image and turns on a
 * highlight when its id matches UI_PutGoodsScroll's selected id; a click selects it. Each drag is
 * routed once, at its start, either to parent drag handlers so the list scrolls, or to the
 * placement path. Placement drags the goods into the drawing through DrawerMgr and CursorManager
 * as a 3D model or a texture, depending on view mode and goods kind. The _OnBeginDrag, _OnDrag and
 * _OnEndDrag calls must run in that order, since the end step closes what the begin step opened.
 */
using Com.TheFallenGames.OSA.Util.PullToRefresh;

using DG.Tweening;


using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class Item_PutGoods_H : Item_H, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler,
    IEndDragHandler
{
    bool vh;
    public RawImage rawImage;

    public Image on;
    model_goods model_Goods;
    bool loaded;
    ScrollRect_X scrollview;
    public bool isVertical;
    public float time = .3f;
    /// <summary>
    /// goods_id of the shown item; used to match the selection and as the image cache name.
    /// </summary>
    public int _id = -1;
    string url = "";
    private void OnEnable()
    {
        scrollview = gameObject.GetComponentInParent<ScrollRect_X>();
        // Registered on each enable and cleared by RemoveAllListeners in OnDisable.
        GetComponent<Button>().onClick.AddListener(() => { OnClick(); });
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public override void Init<T>(T t)
    {
        model_Goods = t as model_goods;
        _id = model_Goods.goods_id;
        url = model_Goods.images;
        // An invalid url clears the texture, so the cell does not keep an earlier image.
        if (url.IsValid())
        {
            LoadImg();
        }
        else
        {
            if (rawImage) rawImage.texture = null;
        }
        if (on)
        {
            // The highlight is on only when this goods_id equals the scroll's selected id.
            if (GetComponentInParent<UI_PutGoodsScroll>().id == _id)
            {
                on.enabled = true;
            }
            else
            {
                on.enabled = false;
            }
        }
    }
    void OnClick()
    {
        GetComponentInParent<UI_PutGoodsScroll>().OnSelectObj(model_Goods);
        if (on)
            if (!on.enabled) on.enabled = true;
    }
    public void SetNotDisable()
    {
        if (on)
            if (on.enabled) on.enabled = false;
    }
    void LoadImg()
    {
        // The task key is id, not the goods id _id.
        TaskMgr.Instance.AddIE(id, ImageLoad.LoadImageIE(UTool.Directory_Goods, _id + "", url, (sp) =>
        {
            if (sp != null && rawImage != null)
            {
                rawImage.texture = sp;
                sp = null;
            }
        }));
    }

    void IsDone(bool b)
    {
    }

    /// <summary>
    /// Walks every ancestor from the direct parent up to the root and calls action on each
    /// component implementing T, so several handlers on one object are all called.
    /// </summary>
    void DoForParents<T>(System.Action<T> action) where T : IEventSystemHandler
    {
        Transform current = transform.parent;
        while (current != null)
        {
            {
                var components = current.GetComponents<Component>();
                foreach (var comp in components)
                {
                    if (comp is T)
                    {
                        action((T)(IEventSystemHandler)comp);
                    }
                }
            }
            current = current.parent;
        }
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        DoForParents<IInitializePotentialDragHandler>((parent) => { parent.OnInitializePotentialDrag(eventData); });
    }

    /// <summary>
    /// Set once in OnBeginDrag and kept until OnEndDrag, so every event of a drag goes to the same
    /// target.
    /// </summary>
    bool routeToParent;

    public void OnDrag(PointerEventData eventData)
    {
        if (routeToParent)
            DoForParents<IDragHandler>((parent) => { parent.OnDrag(eventData); });
        else
            _OnDrag(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // With vh false, as it is by default, a drag whose vertical delta exceeds its horizontal
        // delta goes to the parents. A delta of (5,12) scrolls the list, while (12,5) starts
        // placement. Equal magnitudes meet neither strict test and also start placement.
        if (vh && System.Math.Abs(eventData.delta.x) > System.Math.Abs(eventData.delta.y))
        {
            routeToParent = true;
        }
        else if (!vh && System.Math.Abs(eventData.delta.x) < System.Math.Abs(eventData.delta.y))
        {
            routeToParent = true;
        }
        else
        {
            routeToParent = false;
        }
        if (routeToParent)
            DoForParents<IBeginDragHandler>((parent) => { parent.OnBeginDrag(eventData); });
        else
            _OnBeginDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (routeToParent)
            DoForParents<IEndDragHandler>((parent) => { parent.OnEndDrag(eventData); });
        else
            _OnEndDrag(eventData);
        // Reset so the next drag is decided afresh.
        routeToParent = false;
    }

    bool isLeftRight;

    public void _OnBeginDrag(PointerEventData eventData)
    {
        // The drag flag is set on DrawerMgr and broadcast through AssignSys; _OnEndDrag clears
        // both.
        DrawerMgr.isDragGoods = true;
        AssignSys.Invoke<bool>("IsDragingGoods", true);

        isLeftRight = true;
        Goods.SelectGoodsPlaceType = (PlaceType)model_Goods.place;
        X_SingletonMonoBehaviour<Graphic3DHelper>.Instance.currSelectedGoodsData = model_Goods;
        // Holes, and goods flagged as material or texture resources, take the texture path instead
        // of the model path.
        bool isHole = ResUtil.IsHole(model_Goods.place);
        // 材质、图片 放置
        if (Goods.IsResourceMaterialTexture || isHole)
        {
            // Holes cannot be placed in 3D: a message is shown and no drag is started.
            if (DrawerMgr.viewMode == ViewMode._3D && isHole)
            {
                X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "门窗洞只能2d操作"));
                return;
            }
            DrawerMgr.Instance.BeginDragTexture(model_Goods, model_Goods.images, false, isHole);
            return;
        }

        if (DrawerMgr.viewMode == ViewMode._3D) // 3D
        {
            DrawerMgr.Instance.BeginDragGoods(model_Goods);
        }
        else // 2D
        {
            // In 2D, ordinary goods are dragged as their camera_images texture with the third
            // argument true.
            DrawerMgr.Instance.BeginDragTexture(model_Goods, model_Goods.camera_images, true);
        }
    }
    public void _OnDrag(PointerEventData eventData)
    {
        #region 材质、图片 放置物体
        bool isHole = ResUtil.IsHole(model_Goods.place);
        if (Goods.IsResourceMaterialTexture || isHole)
        {
            // 2D 贴图
            if (DrawerMgr.viewMode != ViewMode._3D || !isHole)
            {
                X_SingletonMonoBehaviour<CursorManager>.Instance.GoodsTextureOnDrag(Input.mousePosition);
            }
            return;
        }
        #endregion

        if (DrawerMgr.viewMode == ViewMode._3D) // 3D
        {
            DrawerMgr.Instance.OnDragGoods();
        }
        else // 2D
        {
            X_SingletonMonoBehaviour<CursorManager>.Instance.GoodsTextureOnDrag(eventData.position);
        }
    }
    public void _OnEndDrag(PointerEventData eventData)
    {
        AssignSys.Invoke<bool>("IsDragingGoods", false);
        DrawerMgr.isDragGoods = false;
        if (ResUtil.IsHole(model_Goods.place))
        {
            // A hole drop in 2D is handed to OnWinDoorHoleDragEnd; the texture drag then ends in
            // either view.
            if (DrawerMgr.viewMode != ViewMode._3D)
                DrawerMgr.Instance.OnWinDoorHoleDragEnd(model_Goods);
            DrawerMgr.Instance.OnDragGoodsTextureEnd();
            return;
        }
        if (DrawerMgr.viewMode != ViewMode._3D) // 2D
        {
            DrawerMgr.Instance.GoodsDragEndOn2d(model_Goods);
            DrawerMgr.Instance.OnDragGoodsTextureEnd();
        }
        else
        {
            // In 3D, material or texture goods end only the texture drag, and model goods end the
            // goods drag.
            if (Goods.IsResourceMaterialTexture)
            {
                DrawerMgr.Instance.OnDragGoodsTextureEnd();
                return;
            }
            DrawerMgr.Instance.OnDragGoodsEnd();
        }
    }
}
