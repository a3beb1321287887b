/*
 * Static helpers for Unity UI. It remembers the last selected Wall2D or Goods, keeping only one of
 * the two at a time, and it queries the EventSystem's current selection. It also sizes and
 * positions RectTransforms, maps screen points onto planes or camera depths, and raycasts UI
 * graphics under a point. It keeps no state other than the two last-selected fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIHelper {

	public static Wall2D LastWall2DSelected;
    public static Goods LastGoodsSelected;

    public static void ClearLastSelected()
    {
        LastWall2DSelected = null;
        LastGoodsSelected = null;
    }
    /// <summary>
    /// Both overloads clear both fields first, so only the most recent selection of either kind is
    /// kept.
    /// </summary>
    public static void SetLastGameObjectSelected(Wall2D go)
    {
        ClearLastSelected();
        LastWall2DSelected = go;
    }
	public static void SetLastGameObjectSelected(Goods go)
	{        
        ClearLastSelected();
		LastGoodsSelected = go;
	}

    /// <summary>
    /// Grows the text's height to its preferred height for the new content and shows the scroll bar
    /// only when that height is greater than contentHeight; for example, 320 against 300 shows it.
    /// </summary>
    public static void FillTextWithRealHeight(Text text, string content, float contentHeight, GameObject scrollBar)
    {
        text.text = content;
        Vector2 size = text.GetComponent<RectTransform>().sizeDelta;
        size.y = (float)text.preferredHeight;
        text.GetComponent<RectTransform>().sizeDelta = size;
        scrollBar.SetActive(size.y > contentHeight);
    }
    public static void SetActiveSafe(GameObject target, bool active)
    {
        if (target == null) return;
        target.SetActive(active);
    }
    /// <summary>
    /// 如果当前选择了这个 bear 就返回 true
    /// </summary>
    /// <param name="tgBear">Tg bear.</param>
    public static bool CurrentSelectedIs(UIBehaviour tgBear)
    {
        // True only when the selected object is this component's own GameObject.
        return EventSystem.current.currentSelectedGameObject == tgBear.gameObject;
    }

    public static bool CurrentSelectedIs<T>()
    {
        GameObject go = EventSystem.current.currentSelectedGameObject;
        if (go == null) return false;
        // Any component of type T on the selected object counts as a match; with nothing selected,
        // the result is false.
        return go.GetComponent<T>() != null;
    }
    /// <summary>
    /// 得到当前被点击按钮的索引
    /// </summary>
    /// <returns>The current clicked button index.</returns>
    public static int GetCurrentClickedButtonIndex()
    {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            return -1;
        }
        else
        {
            string buttonName = EventSystem.current.currentSelectedGameObject.name;
            int index = -1000;
            // StringUtil cuts the button name at tn and the piece at index 1 is parsed; when
            // nothing is selected or parsing fails, the result is -1, and the -1000 start value is
            // overwritten by TryParse.
            if (int.TryParse(StringUtil.GetStringSplitAt(buttonName, "tn", 1), out index))
            {
                return index;
            }
            else
            {
                return -1;
            }
        }
    }
    public static void SetUISizeTo(RawImage imgThumb, Vector2 imgSize)
    {
        if (imgThumb == null || imgThumb.texture == null) return;
        // Fits the texture inside imgSize while keeping its aspect ratio: a 200 by 100 texture in
        // a 100 by 100 box gets 100 by 50, and equal ratios keep the box size.
        float ratio = imgThumb.texture.width * 1.0f / imgThumb.texture.height;
        float ratioImgSize = imgSize.x / imgSize.y;
        Vector2 size = imgSize;
        if (ratio > ratioImgSize)
        {
            size = new Vector2(imgSize.x, imgSize.x / ratio);
        }
        else if (ratio < ratioImgSize)
        {
            size = new Vector2(imgSize.y * ratio, imgSize.y);
        }
        SetUISize(imgThumb.rectTransform, size);
    }
    public static Vector3 GetPointInRectTransform(PointerEventData eventData, Plane plane)
    {
        return GetPointInRectTransform(eventData.pressEventCamera, eventData.position, plane);
    }

    public static Vector3 GetPointInRectTransform(PointerEventData eventData, RectTransform tran)
    {
        Plane plane = GetPlane(tran);
        return GetPointInRectTransform(eventData.pressEventCamera, eventData.position, plane);
    }
    public static Vector3 GetPointInRectTransform(Vector2 screenPoint, float distance)
    {
        // The z value is the depth from Camera.main at which the screen point is placed.
        return Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, distance));
    }

    public static Vector3 GetPointInRectTransform(Camera camera, Vector3 screenPoint, Plane plane)
    {
        Ray ray = RectTransformUtility.ScreenPointToRay(camera, screenPoint);

        float distance;
        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }
        // A ray that misses or runs parallel to the plane gives Vector3.one, which looks the same
        // as a real hit at (1,1,1).
        return Vector3.one;
    }
    public static Plane GetPlane(RectTransform tran)
    {
        // The normal is the RectTransform's back direction in world space, and the plane passes
        // through its position.
        return new Plane(tran.rotation * Vector3.back, tran.position);
    }
    //获取 Sprite 的 customPivot [0,1]
    public static Vector2 GetSpriteCustomPivot(Sprite sprite)
    {
        // Converts the pixel pivot to a fraction of the sprite rect, so a pivot of (32,16) in a 64
        // by 64 rect gives (0.5,0.25).
        Vector2 pivot = sprite.pivot;
        Rect rect = sprite.rect;
        float pivotX = pivot.x / rect.width;
        float pivotY = pivot.y / rect.height;
        return new Vector2(pivotX, pivotY);
    }

    public static bool GetCurrentToggleOnStatus()
    {
        // Reads isOn from the Toggle on the currently selected object.
        return EventSystem.current.currentSelectedGameObject.GetComponent<Toggle>().isOn;
    }
    public static void SetImageWithNativeSize(Image image, Sprite sprite)
    {
        if (image != null)
        {
            image.sprite = sprite;
            image.SetNativeSize();
        }
    }
    public static void SetImageWithNativeSize(Transform tran, Sprite sprite)
    {
        SetImageWithNativeSize(tran.GetComponent<Image>(), sprite);
    }
    public static void SetUIEnabledSafe(Graphic graphic, bool value)
    {
        // Writes enabled only when it differs from the requested value.
        if (graphic != null && graphic.enabled != value)
        {
            graphic.enabled = value;
        }
    }
    public static void SetUIHeight(RectTransform tran, float height)
    {
        if (tran == null)
        {
            Debug.Log("SetUIHeight tran is null..");
            return;
        }
        Vector2 size = tran.sizeDelta;
        size.y = height;
        tran.sizeDelta = size;
    }
    public static void SetUIHeight(UIBehaviour ui, float height)
    {
        if (ui == null)
        {
            Debug.Log("SetUIHeight tran is null..");
            return;
        }
        SetUIHeight(ui.transform as RectTransform, height);
    }
    public static void SetUILeft(RectTransform tran, float value)
    {
        // offsetMin.x is the left inset from the anchors; the bottom inset is left as it is.
        Vector2 offsetMin = tran.offsetMin;//获取自身的偏移量
        offsetMin.x = value;//Left边偏移量
        tran.offsetMin = offsetMin;
    }
    public static void SetUIWidth(RectTransform tran, float width)
    {
        if (tran == null)
        {
            Debug.Log("SetUIWidth tran is null..");
            return;
        }
        Vector2 size = tran.sizeDelta;
        size.x = width;
        tran.sizeDelta = size;
    }
    //设置 UI 的长宽
    public static void SetUISize(RectTransform tran, Vector2 size)
    {
        tran.sizeDelta = size;
    }

    public static void SetUISize(Transform tran, Vector2 size)
    {
        SetUISize(tran as RectTransform, size);
    }
    //设置UI的Left/Right/Top/Bottom 
    public static void SetUISizeFromParentTop(RectTransform tran, float inset, float height)
    {
        tran.localPosition = Vector3.zero;//先把位置归零
        tran.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, inset, height);//从父级的上方设置 inset值是 BaseMenu至MenuPanel的高度 而高度值就从Inspector上设置
    }

    public static void SetUISizeFromParentTop(Transform tran, float inset, float height)
    {
        SetUISizeFromParentTop(tran as RectTransform, inset, height);
    }
    public static void SetUIsEnabledSafe(List<Graphic> list, bool value)
    {
        foreach (Graphic graphic in list)
        {
            if (graphic != null && graphic.enabled != value)
            {
                graphic.enabled = value;
            }
        }
    }
    /// <summary>
    /// Checks the object itself and then each ancestor in turn, and returns the nearest match or
    /// null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        if (comp != null)
            return comp;

        Transform parent = go.transform.parent;
        while (parent != null && comp == null)
        {
            comp = parent.gameObject.GetComponent<T>();
            parent = parent.parent;
        }
        return comp;
    }
    public static void ClearTips(Transform parent)
    {
        int parentChildCount = parent.childCount;
        if (parentChildCount == 0)
        {
            return;
        }
        // Runs backwards so that every child is reached even if a destroy removes it from the list
        // straight away.
        for (int i = parentChildCount - 1; i >= 0; i--)
        {
            CGTools.Destroy(parent.GetChild(i));
        }
    }
    public static void RemoveAllChildren(Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            CGTools.Destroy(parent.GetChild(i));
        }
    }
    /// <summary>
    /// 生成一张指定父对象的RawImage图片
    /// </summary>
    /// <param name="texture"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static RawImage CreateRawImage(Texture texture, RectTransform parent)
    {
        GameObject imgGo = new GameObject();
        RawImage newImage = imgGo.AddComponent<RawImage>();
        imgGo.transform.SetParent(parent);
		// Only anchorMin is set here; CreateImage leaves the anchors at their defaults.
		newImage.rectTransform.anchorMin = Vector2.zero;
        newImage.texture = texture;
        newImage.SetNativeSize();
        newImage.color = new Color(255, 255, 255, 255);
        return newImage;
    }
    /// <summary>
    /// 生成一张指定父对象的Image图片
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static Image CreateImage(Sprite sprite, RectTransform parent)
    {
        GameObject imgGo = new GameObject();
        Image newImage = imgGo.AddComponent<Image>();
        imgGo.transform.SetParent(parent);
        newImage.sprite = sprite;
        newImage.SetNativeSize();
        newImage.color = new Color(255, 255, 255, 255);
        return newImage;
    }
    /// <summary>
    /// 将Transform朝向pt2
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="pt1"></param>
    /// <param name="pt2"></param>
    public static void SetEulerAngles(Transform transform, Vector2 pt1, Vector2 pt2)
    {
        Vector2 pv = pt2 - pt1;
        // Angle of the line from pt1 to pt2 in degrees, written to the z axis only; (0,0) to (0,1)
        // gives 90.
        float angle = Mathf.Atan2(pv.y, pv.x) * 180 / Mathf.PI;

        Vector3 eulerAngles = transform.eulerAngles;
        eulerAngles.z = angle;
        transform.eulerAngles = eulerAngles;

    }
    public static void TriggerTogglesAt(Toggle[] tgs, int index)
    {
        foreach (Toggle tg in tgs)
        {
            tg.isOn = false;
        }
        // All toggles are turned off first, then only the one at index is turned on; an index
        // outside the array throws.
        tgs[index].isOn = true;
    }
    /// <summary>
    /// 获取画布上指定屏幕位置下的UI对象
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="screenPosition"></param>
    /// <returns></returns>
    public static List<RaycastResult> GetPointerOverUIObjects(Canvas canvas, Vector2 screenPosition)
    {
        //Set up the new Pointer Event
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = screenPosition;

        // Uses only this canvas's GraphicRaycaster, unlike the overload below, which asks every
        // raycaster in the EventSystem at the mouse position.
        GraphicRaycaster gr = canvas.gameObject.GetComponent<GraphicRaycaster>();

        //Raycast using the Graphics Raycaster and the given screen position
        List<RaycastResult> results = new List<RaycastResult>();
        gr.Raycast(pointerData, results);
        return results;
    }
    /// <summary>
    /// Gets the pointer over UI objects.
    /// </summary>
    /// <returns>The pointer over UI objects.</returns>
    public static List<RaycastResult> GetPointerOverUIObjects()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);
        return results;
    }

}
