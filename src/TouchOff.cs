/*
 * Broadcasts "IsDragingGoods" through AssignSys, as true when a drag starts on this object and
 * false when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchOff : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        AssignSys.Invoke<bool>("IsDragingGoods", true, AssignSys.ACDT.Default, 3);
    }

    /// <summary>
    /// Left empty but needed: Unity's event system only sends begin and end drag to objects that
    /// also handle drag.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        AssignSys.Invoke<bool>("IsDragingGoods", false, AssignSys.ACDT.Default, 3);
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
