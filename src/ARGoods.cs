/*
 * Represents one placed goods object in the AR scene, handling its selection highlight and the
 * touch gestures that move or turn it. Init stores the id and model, marks the object selected and
 * reports the id through ARMgr.SelectObj, as clicks and drag starts also do. Selection display
 * goes through SetGizmo, which adds or removes a Highlighter when glow is on, and otherwise only
 * isSelect is set. Gestures are ignored while glow is off or ARMgr.isTouchScale is set.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.XR.ARFoundation;
using HighlightingSystem;
using UnityEngine.SpatialTracking;
using LitJson;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.XR.ARSubsystems;

public class ARGoods : MonoBehaviour, IPointerClickHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Stays -1 until Init assigns the real id.
    /// </summary>
    public long id = -1;
    public bool isSelect;
    public model_goods data;
    ARState arState = ARState.move;
    private bool isShowGlow
    {
        get
        {
            return ARMgr.isShowGlow;
        }
    }
    BoxCollider theCollider;
    private void Awake()
    {
        this.theCollider = this.gameObject.GetComponent<BoxCollider>();
    }

    public void Init(long _id, model_goods model_Goods)
    {
        this.id = _id;
        this.data = model_Goods;
        this.SetSelectShow(true);
        ARMgr.SelectObj(id);
    }

    public void SetSelectShow(bool b)
    {
        // Objects without a BoxCollider, or in single-AR mode, never change selection state here.
        if (this.theCollider != null && ARMgr.isSingleAr == false)
        {
            if (this.isShowGlow == false)
            {
                this.isSelect = b;
            }
            else
            {
                this.SetGizmo(b);
            }
        }
    }

    public void SetSelectGlowShow(bool b)
    {
        // Only an already selected object reacts; passing isChangeState keeps isSelect unchanged,
        // so the glow can be hidden and restored without deselecting.
        if (this.isSelect == true)
        {
            if (this.theCollider != null && ARMgr.isSingleAr == false)
            {
                this.SetGizmo(b, true);
            }
        }
    }

    private void SetGizmo(bool b, bool isChangeState = false)
    {
        if (b == true)
        {
            if (this.gameObject.GetComponent<Highlighter>())
            {
                this.gameObject.GetComponent<Highlighter>().enabled = true;
                // When a Highlighter already exists it is re-enabled and the method returns early,
                // leaving isSelect untouched.
                return;
            }
            else
            {
                this.gameObject.AddComponent<Highlighter>().overlay = true;
                this.gameObject.GetComponent<Highlighter>().constant = true;
            }
        }
        else
        {
            if (this.gameObject.GetComponent<Highlighter>())
            {
                Destroy(this.gameObject.GetComponent<Highlighter>());
            }
        }
        if(isChangeState==false)
        {
            this.isSelect = b;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isShowGlow || ARMgr.isTouchScale)
            return;
        // Reading the mode once here keeps a whole drag in one mode even if ARMgr.arState changes
        // during it.
        arState = ARMgr.arState;
        ARMgr.SelectObj(this.id);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isShowGlow || ARMgr.isTouchScale)
            return;
        if (arState == ARState.move)
        {
            Vector3 newPos = ARMgr.SetPos(eventData.position);
            // Infinite components mean ARMgr.SetPos gave no usable position, so the object stays
            // where it is.
            if (newPos.x != float.PositiveInfinity && newPos.y != float.PositiveInfinity && newPos.z != float.PositiveInfinity)
            {
                this.transform.position = newPos;
            }
        }
        else if (arState == ARState.rotate)
        {
            // Yaw only, half a degree per pixel and reversed: a 40 px drag to the right turns the
            // object by -20 degrees.
            this.transform.localEulerAngles += new Vector3(0, (-1) * eventData.delta.x * 0.5f, 0);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isShowGlow || ARMgr.isTouchScale)
            return;
        
        ARMgr.SelectObj(this.id);
    }
}
