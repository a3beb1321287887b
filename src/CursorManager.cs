/*
 * Drives software cursor images on a UI canvas. cursorDrag points at whichever image follows the
 * pointer: the drawing sprite by default, or the goods thumbnail after SetCursorGoodsTexture until
 * SetCursorDefault switches back. Other images show dragged goods screenshots for 2D and 3D, a
 * material texture preview, and horizontal and vertical guide lines. Unused images are parked
 * off-screen and deactivated by SetTranFaraway. cursorDrag is first assigned in Start, so the
 * position setters need Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorManager : X_SingletonMonoBehaviour<CursorManager>
{
    public static int RIGHT_BUTTON = -2;
    public Image cursorDragForDrawing;

    public Image cursorHline;
    public Image cursorVline;
    [Space(12)]
    public RawImage cursorDragForThumb;
    public RawImage cursorDragForTexture;
    [Space(12)]
    public Sprite spriteDraw;
    public Sprite spriteDragH;
    public Sprite spriteDragV;
    [Space(12)]
    public Sprite spriteDragPointer;
    public Sprite spriteLoading;
    [Space(12)]
    public RectTransform cursorContainer;
    /// <summary>
    /// True from SetCursorGoodsTexture until SetCursorDefault; it makes SetCursorSpritePosition use
    /// the world point.
    /// </summary>
    bool mCursorDragGoods;
    public RawImage dragGoodsTexture;
    public RawImage dragGoodsTex_3d;
    RectTransform cursorDrag;
    bool isCursorShow;

    public override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        this.cursorDrag = cursorDragForDrawing.rectTransform;
    }
    /// <summary>
    /// 鼠标拖动物品时的表现 物品的截图
    /// </summary>
    /// <param name="tex"></param>
    /// <param name="nativeSize"></param>
    public void InitDragGoodsTexture(Texture2D tex, bool nativeSize = true)
    {
        // In 2D the 2D image is used and optionally sized natively, while 3D uses the other image
        // without resizing. Each is parked at -10000 on every axis until the first
        // GoodsTextureOnDrag.
        if(DrawerMgr.viewMode == ViewMode._2D)
        {
            dragGoodsTexture.transform.localPosition = Vector3.one * -10000;

            dragGoodsTexture.gameObject.SetActive(true);
            dragGoodsTexture.texture = tex;
            if (nativeSize)
            {
                dragGoodsTexture.SetNativeSize();
            }
            return;
        }
        
        this.dragGoodsTex_3d.transform.localPosition = Vector3.one * -10000;

        dragGoodsTex_3d.gameObject.SetActive(true);
        dragGoodsTex_3d.texture = tex;
    }
    public void GoodsTextureOnDrag(Vector3 mousePosition)
    {
        // The mousePosition parameter is ignored: 2D uses the draw-rect cursor position and 3D
        // uses Input.mousePosition.
        if (DrawerMgr.viewMode == ViewMode._2D)
        {
            dragGoodsTexture.rectTransform.anchoredPosition3D = DrawerMgr.Instance.GetCursorPosInDrawRect();
            return;
        }
        dragGoodsTex_3d.rectTransform.anchoredPosition3D = Input.mousePosition;
    }
    public void GoodsTextureOnEndDrag(Vector3 mousePosition)
    {
        // Hides both images whatever the current view mode is.
        dragGoodsTexture.transform.localPosition = Vector3.one * -10000;

        dragGoodsTexture.gameObject.SetActive(false);

        dragGoodsTex_3d.transform.localPosition = Vector3.one * -10000;

        dragGoodsTex_3d.gameObject.SetActive(false);
    }

    public void SetDragIconRotation(Transform tran)
    {
        // A null transform resets the rotation, and otherwise the transform's local angles are
        // copied.
        if(tran == null)
        {
            this.cursorDrag.localEulerAngles = Vector3.zero;
            return;
        }
        this.cursorDrag.localEulerAngles = tran.localEulerAngles;
    }
    public bool IsDragGoods
    {
        get { return mCursorDragGoods; }
    }
    public void HideCursor()
    {
        this.cursorContainer.gameObject.SetActive(false);
    }
    public void HideCursorSprites()
    {
        this.SetTranFaraway(cursorDragForThumb.rectTransform);
        this.SetTranFaraway(cursorDragForDrawing.rectTransform);
        this.SetTranFaraway(cursorDragForTexture.rectTransform);
        this.SetTranFaraway(cursorHline.rectTransform);
        this.SetTranFaraway(cursorVline.rectTransform);
    }

    public void ShowCursor()
    {
        this.cursorContainer.gameObject.SetActive(true);
    }

    public void SetCursorMaterialTexturePosition(Vector3 mousePosition)
    {
        this.cursorDragForTexture.rectTransform.anchoredPosition3D = mousePosition;
        if (!cursorDragForTexture.gameObject.activeSelf)
            cursorDragForTexture.gameObject.SetActive(true);
    }

    public void SetCursorSpriteScreenPos(Vector3 screenPoint)
    {
        // Moves the image only in Drag mode, and outside it the call does nothing.
        if (DrawerMgr.drawMode == DrawMode.Drag)
        {
            this.cursorDrag.anchoredPosition = screenPoint;
        }
    }

    public void SetTransWorldPos(Vector3 worldPoint)
    {
    }
    public void SetCursorSpritePosition(Vector2 screenPoint, Vector2 worldPoint, Vector2 lockerPosition, DrawMode drawMode = DrawMode.DrawFree)
    {
        // Nothing moves while the system cursor is visible.
        if (Cursor.visible)
            return;

        // default(DrawMode) is the enum's zero value. In these modes, while not dragging goods, a
        // lock position replaces the pointer unless its x equals FarawayPoint.x, which means no
        // lock.
        if (drawMode == DrawMode.DrawFree || drawMode == default(DrawMode))
        {
            if (!IsDragGoods)
            {
                if (lockerPosition.x != StaticValues.FarawayPoint.x)
                    screenPoint = lockerPosition;
            }
        }

        if (IsDragGoods)
        {
            this.cursorDrag.anchoredPosition = worldPoint;
        }
        else
        { 
            this.cursorDrag.anchoredPosition = screenPoint;
        }
    }

    public void ShowCursorLines(CursorLines theLine)
    {
        this.ShowCursorLines(theLine, Vector2.zero);
    }

    public void ShowCursorLines(CursorLines theLine, Vector2 thePoint)
    {
        // hLine hides the vertical line and vLine hides the horizontal one, allLines puts both at
        // the same point, and any other value hides both.
        if (theLine == CursorLines.hLine)
        {
            this.SetTranFaraway(cursorVline.rectTransform);
            if (!cursorHline.gameObject.activeSelf)
                cursorHline.gameObject.SetActive(true);
            cursorHline.rectTransform.anchoredPosition = thePoint;
        }
        else if (theLine == CursorLines.vLine)
        {
            this.SetTranFaraway(cursorHline.rectTransform);
            if (!cursorVline.gameObject.activeSelf)
                cursorVline.gameObject.SetActive(true);
            cursorVline.rectTransform.anchoredPosition = thePoint;
        }
        else if (theLine == CursorLines.allLines)
        {
            if (!cursorHline.gameObject.activeSelf)
                cursorHline.gameObject.SetActive(true);
            if (!cursorVline.gameObject.activeSelf)
                cursorVline.gameObject.SetActive(true);

            cursorHline.rectTransform.anchoredPosition = thePoint;
            cursorVline.rectTransform.anchoredPosition = thePoint;
        }
        else
        {
            SetTranFaraway(cursorVline.rectTransform);
            SetTranFaraway(cursorHline.rectTransform);
        }
    }
    private void SetTranFaraway(RectTransform tran)
    {
        // The image is moved to (-1000,-1000) as well as deactivated.
        tran.anchoredPosition = new Vector2(-1000, -1000);
        if (tran.gameObject.activeSelf)
            tran.gameObject.SetActive(false);
    }

    public Texture GetCursorGoodsTexture()
    {
        return cursorDragForThumb.texture;
    }

    /// <summary>
    /// cursorDrag is not switched here, so while goods are dragged the thumbnail keeps following
    /// and this sprite stays parked.
    /// </summary>
    private void SetCursorSprite(Sprite sprite)
    {
        this.cursorDragForDrawing.sprite = sprite;
        this.cursorDragForDrawing.rectTransform.pivot = UIHelper.GetSpriteCustomPivot(sprite);
        this.cursorDragForDrawing.SetNativeSize();
    }

    public void SetCursorGoodsTexture(Texture texture)
    {
        this.SetTranFaraway(cursorDragForDrawing.rectTransform);
        this.cursorDragForThumb.gameObject.SetActive(true);
        cursorDragForThumb.texture = texture;
        this.cursorDragForThumb.SetNativeSize();
        //
        this.cursorDrag = cursorDragForThumb.rectTransform;
        this.mCursorDragGoods = true;
    }

    public void SetCursorMaterialTexture(Texture texture)
    {
        this.SetTranFaraway(cursorDragForDrawing.rectTransform);
        this.cursorDragForTexture.gameObject.SetActive(true);
        cursorDragForTexture.texture = texture;
        this.cursorDragForTexture.SetNativeSize();

        //check if half teh size....120x120
        Vector2 cSize = this.cursorDragForTexture.rectTransform.sizeDelta;

        // The image is scaled by min(1, max(120/w, 120/h)), so only large images shrink and their
        // smaller side becomes 120. For example, 240x480 gives max(0.5, 0.25) = 0.5, so it becomes
        // 120x240, while 60x60 gives min(1, 2) = 1 and stays as it is. A zero side gives infinity,
        // which Min caps at 1.
        float divisor = Mathf.Max(120 / cSize.x, 120 / cSize.y);

        divisor = Mathf.Min(1, divisor);

        cursorDragForTexture.rectTransform.localScale = Vector3.one * divisor;
    }

    public void HideCursorMaterialTexture()
    {
        SetTranFaraway(cursorDragForTexture.rectTransform);
        this.cursorDragForTexture.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes SetCursorGoodsTexture: it restores the drawing sprite and its pivot, clears rotation,
    /// points cursorDrag back at the drawing sprite and hides the material preview.
    /// </summary>
    public void SetCursorDefault()
    {
        SetTranFaraway(cursorDragForThumb.rectTransform);
        this.cursorDragForDrawing.gameObject.SetActive(true);
        cursorDragForDrawing.sprite = spriteDraw;
        SetDragIconRotation(null);
        cursorDragForDrawing.rectTransform.pivot = UIHelper.GetSpriteCustomPivot(spriteDraw);
        cursorDragForDrawing.SetNativeSize();
        //
        this.cursorDrag = cursorDragForDrawing.rectTransform;
        this.mCursorDragGoods = false;
        cursorDragForTexture.gameObject.SetActive(false);
    }
    public void SetCursorSpriteDragH()
    {
        this.SetCursorSprite(this.spriteDragH);
    }
    public void SetCursorSpriteLoading()
    {
        this.SetCursorSprite(this.spriteLoading);
    }
    public void SetCursorSpriteDragV()
    {
        this.SetCursorSprite(this.spriteDragV);
    }
    
    public void SetCursorSpriteDragPointer()
    {
        this.SetCursorSprite(this.spriteDragPointer);
    }
    public enum CursorLines
    {
        none = 0,
        hLine = 1,
        vLine = 2,
        allLines = 3,
    }
    
}
