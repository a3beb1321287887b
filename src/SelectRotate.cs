/*
 * Acts as a drag handle for turning a selected object about the vertical axis. Init places the
 * handle on a circle around the object at its top height, in the direction the object faces. While
 * dragging, the pointer is raycast to the ground, the object is turned to face the hit point on
 * the XZ plane, and the handle follows onto the circle. Drag start and end set
 * TransfromMgr.IsRoating and call DragRotator3D.SetTransState, with a command pushed on
 * MyCommandStack at the end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectRotate : MonoBehaviour ,IDragHandler,IBeginDragHandler,IEndDragHandler
{
    GameObject SelectObj;

    private Vector3 temScreenPos = Vector3.zero;

    //射线距离地面高度
    private float height;

    //射线距离中心点的距离
    private float radius;

    RaycastHit hitInfo;
    Vector3 rotateDir = Vector3.zero;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Init(GameObject g,float dis = 0.3f)
    {
        this.gameObject.SetActive(true);

        // Without a BoxCollider a 0.72 cube is assumed; with a collider of depth 1.0 and the
        // default dis of 0.3, radius is 0.5 + 0.3 = 0.8.
        Vector3 objSize = Vector3.one * 0.72f;
        BoxCollider box = g.GetComponent<BoxCollider>();
        if (box != null)
        {
            objSize = box.size;
        }
        SelectObj = g;
        radius = objSize.z * 0.5f + dis;
        height = objSize.y + 0.002f;

		// The forward vector turned by the object's local y angle gives the direction along which
		// the handle is placed.
		Vector3 eulerAngleY = Quaternion.Euler (0, SelectObj.transform.localEulerAngles.y, 0) * Vector3.forward;
		transform.position = SelectObj.transform.position + Vector3.up * height + eulerAngleY.normalized * radius;
    }


    public void OnDrag(PointerEventData eventData)
    {
        if (Physics.Raycast(X_SingletonMonoBehaviour<TransfromMgr>.Instance.cam.ScreenPointToRay(Input.mousePosition),out hitInfo,500, (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskGround))
        {
			// Heights are zeroed on both points so the direction is horizontal; a hit directly at
			// the object's centre normalizes to a zero vector.
			rotateDir = (new Vector3 (hitInfo.point.x, 0, hitInfo.point.z) - new Vector3 (SelectObj.transform.position.x, 0, SelectObj.transform.position.z)).normalized;
            float angle = CGTools.AngleBetweenForward2Vector(rotateDir);
            angle = CGTools.AngleBetweenForward2Vector(rotateDir);
            // Only the y angle is written, so any local x or z rotation is replaced by zero.
            SelectObj.transform.localEulerAngles = Vector3.up * angle;

            this.transform.position = SelectObj.transform.position + Vector3.up * height + rotateDir * radius;
        }
      

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        X_SingletonMonoBehaviour<TransfromMgr>.Instance.IsRoating = true;
		//记录操作对象
		if (X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d==null) return;
        // The object to rotate is taken from TransfromMgr.select3d at drag start, replacing the
        // one given to Init.
        SelectObj = X_SingletonMonoBehaviour<TransfromMgr>.Instance.select3d.gameObject;
        

        if (SelectObj.GetComponent<DragRotator3D>())
        {
            SelectObj.GetComponent<DragRotator3D>().SetTransState();
        }

    }

    public void OnEndDrag(PointerEventData eventData)
    {

        X_SingletonMonoBehaviour<TransfromMgr>.Instance.IsRoating = false;
        if (SelectObj.GetComponent<DragRotator3D>())
        {
            // The command is added before SetTransState runs again.
            X_SingletonMonoBehaviour<MyCommandStack>.Instance.AddCommand_TransState(SelectObj.GetComponent<DragRotator3D>());
            SelectObj.GetComponent<DragRotator3D>().SetTransState();
        }
    }
}
