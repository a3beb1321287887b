/*
 * Makes a wall or floor piece selectable and keeps the transform snapshots used by move commands.
 * Clicks are forwarded as SRSelectClickDetect messages carrying the screen position and a wall or
 * floor mode. Selection arrives through the SAMPLE_HOUSE_SELECT message, which each piece hears
 * only while enabled, and selecting one piece broadcasts a deselect to the others. A selected
 * piece gets a Highlighter, and deselection destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class WallFloorEdit : MonoBehaviour, IPointerClickHandler
{
    public bool isSelect = false;
    [HideInInspector]
    public TransState oldTs = new TransState(); //保存物体的初始状态，或拖动结束后的状态
    public string uuid = "";
    private BoxCollider theBCollider;
    private MeshCollider theMCollider;
    public WallFloorEditMode wallFloor = WallFloorEditMode.floor;
    public model_goods model_Goods = null;
    void Awake()
    {
        // Colliders are looked up once, and SetSelectShow ignores every message while the piece
        // has neither kind.
        this.theBCollider = this.gameObject.GetComponent<BoxCollider>();
        this.theMCollider = this.gameObject.GetComponent<MeshCollider>();
    }
    //初始化UUID
    public void Init ()
    {
        string wallFloorK = "W";
        switch (this.wallFloor)
        {
            case WallFloorEditMode.wall:
                 wallFloorK = "W";
                    break;
            case WallFloorEditMode.floor:
                 wallFloorK = "F";
                break;
        }
        // The uuid is the RectTool timestamp followed by the object name, WallFloorEdit and the W
        // or F letter. SetGizmo compares it with each message's uuid, so Init must run before
        // selection.
        this.uuid = ((RectTool.GetTimeStamp(false)) + (this.transform.name + "WallFloorEdit" + wallFloorK));
    }
    //初始化UUID
    public void Init (WallFloorEditMode _wallFloor)
    {
        this.wallFloor = _wallFloor;
        string wallFloorK = "W";
        switch (this.wallFloor)
        {
            case WallFloorEditMode.wall:
                 wallFloorK = "W";
                    break;
            case WallFloorEditMode.floor:
                 wallFloorK = "F";
                break;
        }
        this.uuid = ((RectTool.GetTimeStamp(false)) + (this.transform.name + "WallFloorEdit" + wallFloorK));
    }
    private void OnEnable ()
    {
        // OnDisable removes this same handler, so a disabled piece misses select and deselect
        // broadcasts.
        AssignSys.AddAss<bool, string>("SAMPLE_HOUSE_SELECT", SetSelectShow);
    }

    private void OnDisable ()
    {
        AssignSys.RemoveAt<bool , string>("SAMPLE_HOUSE_SELECT", SetSelectShow);
    }
    public void SetSelectShow (bool b,string _uuid)
    {
        // Acts only when the selection flag would change and TransfromMgr's transOperation is not
        // None. Otherwise the message is dropped.
        if ((this.theBCollider != null) || (this.theMCollider != null))
        {
            if ((this.isSelect != b) && (X_SingletonMonoBehaviour<TransfromMgr>.Instance.transOperation != TransformOperation.None))
            {
                this.SetGizmo(b , _uuid);
                return;
            }
        }

    }
    public void SetColliderIsTrigger (bool value)
    {
        if (this.theBCollider != null)
            this.theBCollider.isTrigger = value;
        if (this.theMCollider != null)
            this.theMCollider.isTrigger = value;
    }
    private void SetGizmo(bool b ,string _uuid)
    {
        // A select aimed at this piece first broadcasts a deselect carrying this uuid, so any
        // other selected piece drops its highlight. It then hands this object to TransfromMgr.
        if(b && this.uuid == _uuid)
        {
            //取消其它房屋选择
            AssignSys.Invoke("SAMPLE_HOUSE_SELECT",false, this.uuid);
            X_SingletonMonoBehaviour<TransfromMgr>.Instance.SetSelectObj(this.gameObject);
        }
        // Ignores a deselect that names this uuid, such as its own broadcast above, and a select
        // naming another piece. A deselect naming another uuid falls through and clears this
        // piece.
        if ((!b && this.uuid == _uuid) || (b && this.uuid != _uuid))
            return ;
        this.isSelect = b;
        if (b)
        {
            if (this.gameObject.GetComponent<HighlightingSystem.Highlighter>())
            {
                this.gameObject.GetComponent<HighlightingSystem.Highlighter>().enabled = true;
            }
            else
            {
                this.gameObject.AddComponent<HighlightingSystem.Highlighter>().overlay = true;
                this.gameObject.GetComponent<HighlightingSystem.Highlighter>().constant = true;
            }
        }
        else
        {
            if (this.gameObject.GetComponent<HighlightingSystem.Highlighter>())
            {
                UnityEngine.Object.Destroy(this.gameObject.GetComponent<HighlightingSystem.Highlighter>());
            }
        }
    }
    public void SetTransState()
    {
        // When the parent carries TransfromMgr, the parent's local position and rotation are
        // recorded instead. The scale in oldTs is left as it was.
        if(this.transform && this.transform.parent && this.transform.parent.GetComponent<TransfromMgr>())
        {
            this.oldTs.position = this.transform.parent.localPosition;
            this.oldTs.rotation = this.transform.parent.localRotation;
        }
        else
        {
            this.oldTs.position = this.transform.localPosition;
            this.oldTs.rotation = this.transform.localRotation;
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.wallFloor == WallFloorEditMode.wall)
            AssignSys.Invoke("SRSelectClickDetect" , new Vector3(eventData.position.x , eventData.position.y), SRSelectMode.Wall);
        else
            AssignSys.Invoke("SRSelectClickDetect" , new Vector3(eventData.position.x , eventData.position.y), SRSelectMode.Floor);
    }
    public TransState GetOldTransState ()
    {
        // Returns a new instance, so later writes to oldTs do not change a snapshot already held
        // by a command.
        return new TransState(this.oldTs.position , this.oldTs.rotation , this.oldTs.scale);
    }
    public TransState GetCurrTransState ()
    {
        // Scale always comes from this object's own localScale, even when position and rotation
        // come from the TransfromMgr parent.
        if(this.transform && this.transform.parent && this.transform.parent.GetComponent<TransfromMgr>())
            return new TransState(this.transform.parent.localPosition , this.transform.parent.localRotation,this.transform.localScale);
        else
            return new TransState(this.transform.localPosition , this.transform.localRotation,this.transform.localScale);
    }
    void ClearCommands()
    {
    }
}

/// <summary>
/// Whether a WallFloorEdit piece is a wall or a floor.
/// </summary>
public enum WallFloorEditMode
{
    wall,
    floor,
}
