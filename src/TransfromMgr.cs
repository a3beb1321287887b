/*
 * Turns screen clicks into a single current selection: either a furniture goods that carries a
 * DragRotator3D, or a wall or floor surface that carries a WallFloorEdit. A selected goods is
 * parented under this manager and CorrectPos moves the manager onto it, so this transform acts as
 * the goods' pivot; ClearHighGlow hands it back to a container before the next selection. The
 * SelectRt handle follows the selected goods through SelectRotate.Init, and IsRoated records
 * whether it should be shown. Outside requests arrive as AssignSys messages, which are subscribed
 * in OnEnable and dropped in OnDisable, and results go out the same way.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class TransfromMgr : X_SingletonMonoBehaviour<TransfromMgr>
{
    //属性+字段编辑
    private TransformOperation _transOperation;
    //放置物体将会叠加到此层
    public LayerMask furnitureMask;
    /// <summary>
    /// Camera whose ScreenPointToRay turns click points into the rays used for selection.
    /// </summary>
    public Camera cam;
    /// <summary>
    /// Rotate handle object; it needs a SelectRotate component, and it is hidden on Start and for
    /// door, window, wall and surface selections.
    /// </summary>
    public GameObject SelectRt;
    public bool IsRoating;
    /// <summary>
    /// Set by SetRotateObjEnabel; RefreshRotateFloag rebuilds the handle only while this is true.
    /// </summary>
    public bool IsRoated = true;
    //旋转绕点距离
    public float rotateObjDis = 0.3f;
    bool canClickSelect = true;

    /// <summary>
    /// 选择鼠标操作动作
    /// </summary>
    public TransformOperation transOperation
    {
        get
        {
            return _transOperation;
        }
        // The setter also logs each change, including those made through ChangeTransformOperation.
        set
        {
            _transOperation = value;
            Debug.Log(_transOperation);
        }
    }

    /// <summary>
    /// 选中物体
    /// </summary>
    private GameObject selectObj;

    //点选射线
    Ray clickRay;
    RaycastHit hit;
    //射线检测物体信息
    RaycastHit hitInfo;
    //选择的3d对象
    public DragRotator3D select3d;
    bool isShowScale;
    /// <summary>
    /// 屏幕坐标
    /// </summary>
    Vector3 mousePos;

    public bool IsShowScale
    {
        get
        {
            return isShowScale;
        }

        // Forwards the flag to the current model so that its size display follows; with no model,
        // only the flag is stored.
        set
        {
            isShowScale = value;
            if(select3d != null)
            { 
              select3d.SetShowSize(value);

            }

        }
    }
    void Start()
    {
        SelectRt.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新3D模型的位置
    /// </summary>
    /// <param name="goodsTrans"></param>
    public void Refresh3DGoodsPos(Transform goodsTrans)
    {
        if (goodsTrans == null || selectObj == null || select3d == null)
        {
            return;
        }
        // Only the goods data is updated from the transform's world position; this manager is not
        // moved.
        select3d.goods.Update3DGoodsByWorldPosition(goodsTrans.position);

    }
    /// <summary>
    /// Moves the manager, which carries the selected goods as a child, and then re-anchors the
    /// rotate handle on the moved model.
    /// </summary>
    public void Refresh3DGoodsPos(Vector3 pos)
    {
        transform.localPosition = pos;
        RefreshRotateFloag();
    }
    public void RefreshRotateFloag()
    {
        if (select3d == null || IsRoated == false)
            return;
        SelectRt.GetComponent<SelectRotate>().Init(select3d.gameObject, rotateObjDis);
    }
    /// <summary>
    /// Applies a saved state: the position goes to the manager, while the rotation and scale go to
    /// the model itself.
    /// </summary>
    public void Refresh3DGoodsTrans(TransState ts)
    {
        transform.localPosition = ts.position;
        if (select3d)
        {
            // Keeps the manager unrotated, the same rule CorrectPos keeps, so that the model's own
            // rotation is all that is applied.
            transform.localRotation = Quaternion.identity;
            select3d.gameObject.transform.rotation = ts.rotation;
            select3d.gameObject.transform.localScale = ts.scale;
            if (select3d.goods != null)
            {
                select3d.goods.Update3DGoodsByWorldPosition(ts.position);
            }
        }
        RefreshRotateFloag();
    }
    private void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable; a key added to one list
        // needs adding to the other.
        AssignSys.AddAss<TransformOperation>("TransformOperation", ChangeTransformOperation);
        AssignSys.AddAss<Transform>("Refresh3DGoodsPos", Refresh3DGoodsPos);
        AssignSys.AddAss("CLEAR_ALL_GOODS", ClearGoods);
        AssignSys.AddAss("DeleteGoods", DeleteSelectGoods);
        AssignSys.AddAss<bool>("JoystickOpen", SwitchByJoystick);
        AssignSys.AddAss<Vector3, SRSelectMode>("SRSelectClickDetect", AreaClickDetectSelect);
        AssignSys.AddAss("FixedAngleRotation", FixedAngleRotation);
        AssignSys.AddAss<bool,string>("SAMPLE_HOUSE_SELECT", SelectShow);
    }
    void FixedAngleRotation()
    {
        if (select3d == null || selectObj == null)
        {
            return;
        }
        // Adds 45 degrees of yaw, so eight calls make a full turn.
        select3d.transform.localEulerAngles += new Vector3(0, 45, 0);
        // Shows the handle again and rebuilds it around the new orientation.
        SetRotateObjEnabel();
    }
    public void SetRotateObjEnabel(bool b = true)
    {
        // The flag is stored before the SelectRt check, so it is kept even when no handle is
        // assigned.
        IsRoated = b;
        if (!SelectRt)
        {
            return;
        }
        if (b == false)
        {
            // SetActive is called only when the active state would change.
            if (SelectRt.activeInHierarchy)
            {
                SelectRt.SetActive(b);
            }
        }
        else
        {
            if (!SelectRt.activeInHierarchy)
            {
                SelectRt.SetActive(b);

            }
            // Init runs only while a goods is selected; for a wall or floor selection the handle
            // is shown without being rebuilt.
            if (select3d != null && selectObj != null)
            {
                SelectRt.GetComponent<SelectRotate>().Init(select3d.gameObject, rotateObjDis);
            }
        }
    }
    void SwitchByJoystick(bool b)
    {
        // Stores the inverse: while the joystick is open, click selection is flagged off.
        canClickSelect = !b;
    }
    private void OnDisable()
    {
        AssignSys.RemoveAt<TransformOperation>("TransformOperation", ChangeTransformOperation);
        AssignSys.RemoveAt<Transform>("Refresh3DGoodsPos", Refresh3DGoodsPos);
        AssignSys.RemoveAt("CLEAR_ALL_GOODS", ClearGoods);
        AssignSys.RemoveAt("DeleteGoods", DeleteSelectGoods);
        AssignSys.RemoveAt<bool>("JoystickOpen", SwitchByJoystick);
        AssignSys.RemoveAt<Vector3, SRSelectMode>("SRSelectClickDetect", AreaClickDetectSelect);
        AssignSys.RemoveAt("FixedAngleRotation", FixedAngleRotation);
        AssignSys.RemoveAt<bool, string>("SAMPLE_HOUSE_SELECT", SelectShow);
    }

    /// <summary>
    /// 获取自身对象
    /// </summary>
    public GameObject SelfGameObject
    {
        get { return gameObject; }
    }
    /// <summary>
    /// 点击检测
    /// </summary>
    void AreaClickDetectSelect(Vector3 clickPoint, SRSelectMode sRSelectMode)
    {
        // Clicks are ignored entirely while no transform operation is active.
        if (transOperation == TransformOperation.None)
            return;
        switch (sRSelectMode)
        {
            case SRSelectMode.None:
                break;
            case SRSelectMode.Floor:
                // Surfaces do not use the rotate handle, so it is hidden before the raycast, even
                // if the ray then hits nothing.
                SetRotateObjEnabel(false);
                ToSelectWallFloor(clickPoint, sRSelectMode);
                break;
            case SRSelectMode.Wall:
                SetRotateObjEnabel(false);
                ToSelectWallFloor(clickPoint, sRSelectMode);
                break;
            case SRSelectMode.Furniture:
                //发出点击请求射线检测碰撞到了家具
                //如果不是当前选择则当前选择的就取消
                ToSelectFureniture(clickPoint);
                break;
        }
    }
    /// <summary>
    /// 墙面地面射线检测
    /// </summary>
    /// <param name="clickPoint"></param>
    void ToSelectWallFloor(Vector3 clickPoint, SRSelectMode _sRSelectMode)
    {
        clickRay = cam.ScreenPointToRay(clickPoint);
        // The wall mask is the default, and the floor mode replaces it; the ray length is 500
        // units.
        LayerMask _layerMask = PublicManager.Instance.layerMaskWall3d;

        if (_sRSelectMode == SRSelectMode.Floor)
        {
            _layerMask = PublicManager.Instance.layerMaskFloor3d;
        }
        if (Physics.Raycast(clickRay, out hitInfo, 500, _layerMask))
        {
            Debug.Log("hi t obj..." + hitInfo.collider.gameObject.name);

            GameObject go = hitInfo.collider.gameObject;
            //1如果点到了WallFloorEdit 下的 collider
            if (go.GetComponent<WallFloorEdit>())
            {
                //并且点击的物体和 当前选中的物体对象不一样
                if (selectObj == hitInfo.collider.gameObject)
                {
                    return;
                }
                //记录选择命令
                MyCommandStack.Instance.AddCommand_Select(selectObj, hitInfo.collider.gameObject);
                // A goods picked before goes back to the container and is no longer the selection.
                ClearHighGlow();
                //设置最后选择的物体为当前对象
                selectObj = hitInfo.collider.gameObject;
                // A surface is not a goods, so the previous model is deselected and select3d is
                // left null.
                if (select3d != null) select3d.isSelected = false;
                select3d = null;
                
                //让物体显示
                go.GetComponent<WallFloorEdit>().SetSelectShow(true,go.GetComponent<WallFloorEdit>().uuid);
                AssignSys.Invoke<Vector3>("SetOperateGroupPosition", clickPoint);
                
            }
        }
    }

    /// <summary>
    /// 家具射线检测
    /// </summary>
    void ToSelectFureniture(Vector3 clickPoint)
    {
        clickRay = cam.ScreenPointToRay(clickPoint);
        if (Physics.Raycast(clickRay, out hitInfo, 500, PublicManager.Instance.layerMaskFurniture))
        {
            Debug.Log("hi t obj..." + hitInfo.collider.gameObject.name);
            //如果点击的物体和 当前选中的物体对象不一样
            if (selectObj == hitInfo.collider.gameObject)
            {
                return;
            }
            //记录选择命令
            MyCommandStack.Instance.AddCommand_Select(selectObj, hitInfo.collider.gameObject);
            // Must run while selectObj still holds the old object, so that the old goods leaves
            // this manager.
            ClearHighGlow();
            //设置最后选择的物体为当前对象
            selectObj = hitInfo.collider.gameObject;
            // SetParent keeps the world pose, and CorrectPos then moves the manager onto the
            // object, making the manager its pivot.
            selectObj.transform.SetParent(this.transform);
            CorrectPos();
            //如果旧物体不为null 则3d模型状态为非选中
            if (select3d != null)
            {
                select3d.isSelected = false;
            }
            //选择的物体的3d模型状态为选中
            select3d = selectObj.GetComponent<DragRotator3D>();
            select3d.isSelected = true;

            // Doors, windows and walls get no rotate handle; every other goods shows one and has
            // it rebuilt around the model.
            if (select3d.goods.IsDoor || select3d.goods.IsWin || select3d.goods.IsWall)
            {
                //窗户及墙面和门的时候不显示
                SetRotateObjEnabel(false);
            }
            else
            {
                SetRotateObjEnabel(true);
            }


            if (selectObj.GetComponent<BoxCollider>())
            {
                // Half the box size, which is the box's extents, is what ShowDistance receives.
                ShowDistance.Instance.Do(selectObj.transform, selectObj.GetComponent<BoxCollider>().size * 0.5f);
            }
            AssignSys.Invoke<Vector3>("SetOperateGroupPosition", clickPoint);
            //默认为选择操作的话，物品默认为移动操作
            AssignSys.Invoke<TransformOperation>("TransformOperation", transOperation);
        }
    }
    /// <summary>
    /// 设置选择对象
    /// </summary>
    /// <param name="obj"></param>
    public void SetSelectObj(GameObject obj)
    {
        // A repeat of the current object returns at once; otherwise the old selection is released
        // before the new one is stored.
        if (obj != selectObj)
        {
            ClearHighGlow();
            selectObj = obj;
        }
        else
        {
            return;
        }
        if (obj == null)
        {
            UnSelect();
            return;
        }
        // An object with no DragRotator3D, such as a surface, is stored without a model and leaves
        // the handle as it was.
        if (!obj.GetComponent<DragRotator3D>())
        {
            select3d = null;
            return;
        }
        // Unlike the raycast path, this path does not record a command or set isSelected.
        if (select3d == obj.GetComponent<DragRotator3D>())
        {
            return;
        }
        select3d = obj.GetComponent<DragRotator3D>();

        selectObj.transform.SetParent(this.transform);
        CorrectPos();

        if (select3d.goods.IsDoor || select3d.goods.IsWin || select3d.goods.IsWall)
        {
            //窗户及墙面和门的时候不显示
            SetRotateObjEnabel(false);
        }
        else
        {
            SetRotateObjEnabel(true);
        }

        if (selectObj.GetComponent<BoxCollider>())
        {
            ShowDistance.Instance.Do(selectObj.transform, selectObj.GetComponent<BoxCollider>().size * 0.5f);
        }
    }

    public GameObject GetSelectObj
    {
        get
        {
            return selectObj;
        }
    }
    /// <summary>
    /// 设置当前选择对象的材质
    /// </summary>
    /// <param name="mat"></param>
    public void SetSelectObjMat(MatC mat)
    {
        //选择的uuid
        WallFloorEdit[] wallFloorEdits = FindObjectsOfType<WallFloorEdit>();
        foreach (WallFloorEdit item in wallFloorEdits)
        {
            if (item.uuid == mat.uuid)
            {
                item.model_Goods = mat.model_Goods;
                item.GetComponent<MeshRenderer>().material = mat.mat;
                // What is saved follows what is shown: a surface back at its start has no paint to save.
                var textureDic = Graphic3DHelper.Instance.textureDic;
                if (mat.isStart)
                    textureDic.Remove(item.name);
                else if (mat.model_Goods != null)
                    textureDic[item.name] = mat.model_Goods.goods_id;
                break;
            }
        }
    }
    /// <summary>
    /// 取消选择墙面地面ui展示
    /// </summary>
    /// <param name="b"></param>
    /// <param name="uuid"></param>
    public void SelectShow(bool b,string uuid)
    {
        // Only the pair of false with an empty uuid clears the selection; any other message is
        // ignored here.
        if (b == false && uuid == "")
        {
            UnSelect();
        }
    }
    /// <summary>
    /// 选择物品
    /// </summary>
    /// <param name="uuid">物品或者墙面地面uuid</param>
    public void SelectObj(string uuid)
    {
        // A uuid containing the text WallFloorEdit goes to the surface path, and that check comes
        // before the validity test.
        if (uuid.Contains("WallFloorEdit"))
        {
            SelectWallFloor(uuid);
            return;
        }
        if (!uuid.IsValid())
        {
            SetSelectObj(null);
            // Broadcasts a deselect under the same key that SelectShow listens to; because the
            // uuid is not empty, SelectShow ignores it.
            AssignSys.Invoke<bool, string>("SAMPLE_HOUSE_SELECT", false, "-asdfasdf");
            return;
        }
        var go = DrawerMgr.Instance.GetGoodsByDR3Duuid(uuid);
        AssignSys.Invoke<bool, string>("SAMPLE_HOUSE_SELECT", true, uuid);
        AssignSys.Invoke<Goods>("GizmoMove", go);
        // The manager's local position is sent as the location of the operation group, since a
        // selected goods sits at this pivot.
        AssignSys.Invoke<Vector3>("SetOperateGroupPosition", this.transform.localPosition);
        AssignSys.Invoke<TransformOperation>("TransformOperation", transOperation);
    }
    /// <summary>
    /// 选择3d地面或者墙面
    /// </summary>
    /// <param name="uuid"></param>
    public void SelectWallFloor(string uuid)
    {
        AssignSys.Invoke<bool, string>("SAMPLE_HOUSE_SELECT", true, uuid);
        AssignSys.Invoke<Vector3>("SetOperateGroupPosition", this.transform.localPosition);
        AssignSys.Invoke<TransformOperation>("TransformOperation", transOperation);
    }
    public model_goods GetSelectGoodsData()
    {
        model_goods a = null;

        // Goods data is read first, and a WallFloorEdit on the selection overrides it; when
        // neither is present, null is returned.
        if (selectObj != null && select3d != null)
        {
            if (select3d.goods != null)
            {
                a = select3d.goods.data;
            }
        }
        if (selectObj != null)
        {
            if (selectObj.GetComponent<WallFloorEdit>())
            {
                a = selectObj.GetComponent<WallFloorEdit>().model_Goods;
            }
        }
        return a;
    }
    public bool SelectIsWallFloor()
    {
        if (selectObj != null)
        {
            if (selectObj.GetComponent<WallFloorEdit>())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns 183 for a floor, 189 for any other surface, and 0 when no surface is selected.
    /// </summary>
    public int SelectIsWallORFloor()
    {
        if (selectObj != null)
        {
            if (selectObj.GetComponent<WallFloorEdit>())
            {
                if (selectObj.GetComponent<WallFloorEdit>().wallFloor == WallFloorEditMode.floor)
                {
                    return 183;
                }
                else
                    return 189;
            }
        }
        return 0;
    }
    public void UnSelect()
    {
        selectObj = null;
        if (select3d)
        {
            select3d.isSelected = false;
        }
        select3d = null;
        // Also sets IsRoated to false, which stops RefreshRotateFloag until something is selected
        // again.
        SetRotateObjEnabel(false);
    }
    /// <summary>
    /// 删除我当前选择的物品
    /// </summary>
    void DeleteSelectGoods()
    {
        // Needs a selected goods with data; otherwise a prompt is shown and nothing is deleted.
        if (selectObj == null || select3d == null || select3d.goods == null)
        {
            MesMgr.Instance.CreateBt(new MesSet("提示", "请先选中物品，再操作"), null, null);
            return;
        }
        // The command is recorded before the delete message goes out, while select3d.goods is
        // still set.
        MyCommandStack.Instance.AddCommand_DeleteGoods(select3d.goods);
        AssignSys.Invoke<Goods>("DeleteSelectGoods", select3d.goods);
        SelectRt.gameObject.SetActive(false);
    }
    void ClearGoods()
    {
        // Destroys every child of this manager, which is the currently held goods, if there is
        // one.
        CGTools.DestroyAllChildren(transform);
    }
    /// <summary>
    /// 改变物体操作类型的时候
    /// </summary>
    /// <param name="op"></param>
    private void ChangeTransformOperation(TransformOperation op)
    {
        transOperation = op;

        // Every case is empty, so only the setter and the gizmo refresh below have any effect.
        switch (op)
        {
            case TransformOperation.None:
                break;
            case TransformOperation.Translate:
                break;
            case TransformOperation.Rotate:
                break;
            case TransformOperation.Scale:
                break;

            default:
                break;
        }
        // The gizmo display refresh is sent only while something is selected.
        if (selectObj == null)
        {
            return;
        }
        //刷新Gizimo外框的显示
        AssignSys.Invoke("GizmoDisplay");

    }
    public void ClearHighGlow()
    {
        if (selectObj != null && selectObj.GetComponent<DragRotator3D>() != null)
        {
            // Only goods with a DragRotator3D are moved to the object named GoodsContainer, which
            // is found by name on every call.
            selectObj.transform.SetParent(GameObject.Find("GoodsContainer").transform);
        }
        ClearSpace();
    }
    /// <summary>
    /// 清除space
    /// </summary>
    private void ClearSpace()
    {
        //把家具从跟物体上移到自己的空间
        if (transform.childCount > 0)
        {
            // Runs backwards because each SetParent removes a child and shifts the remaining
            // indices; any child left here goes to the goodsContainer of Graphic3DHelper.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).SetParent(Graphic3DHelper.Instance.goodsContainer);
            }
        }
    }
    /// <summary>
    /// 修正坐标
    /// </summary>
    public void CorrectPos()
    {
        if(selectObj!= null)
        {
            // Moves the manager onto the child's offset and zeros the child: a manager at (1,0,0)
            // with a child at (2,0,0) becomes a manager at (3,0,0) with the child at zero.
            if (selectObj.transform.localPosition != Vector3.zero)
            {
                transform.localPosition += selectObj.transform.localPosition;
                selectObj.transform.localPosition = Vector3.zero;
            }
            if (transform.localRotation != Quaternion.identity)
            {
                // Folds the manager's rotation into the child as summed Euler angles, so a manager
                // at 45 degrees of yaw and a child at 10 leave the child at 55 and the manager
                // unrotated.
                selectObj.transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles + selectObj.transform.localRotation.eulerAngles);
                transform.localRotation = Quaternion.identity;
            }
        }

    }
}
