/*
 * For one object set by Do, casts four horizontal rays each LateUpdate along world forward, back,
 * left and right. It shows the gap from the object's footprint edge to the first wall, floor,
 * default or furniture hit as floating text and gizmo lines. The footprint extents along world z
 * and x are recomputed from the object's size and y rotation whenever that rotation changes. When
 * a hit lies no more than 0.2 beyond an extent, it is not shown, and with IsAdsorption on the
 * object's parent is snapped so that face sits adsorptionDis from the hit. Turning IsShowDistance
 * off hides the labels, but casting and snapping continue.
 */
using UnityEngine;

public class ShowDistance : X_SingletonMonoBehaviour<ShowDistance>
{
    /// <summary>
    /// These start at 0.4, but Do overwrites size, y, c and cHd, and the lengths are overwritten on
    /// the first LateUpdate.
    /// </summary>
    private Vector3 size = Vector3.one * 0.36f;
    private float y = 0.4f;

    private float c = 0.4f;
    private float cHd = 0.4f;

    private float lengthZ = 0.4f;
    private float lengthX = 0.4f;

    /// <summary>
    /// The extents with adsorptionDis added, used as snap offsets in OnAdsorption.
    /// </summary>
    private float lengthZ0 = 0.4f;
    private float lengthX0 = 0.4f;

    [Space(10)]
    public bool IsAdsorption = true;
    public float adsorptionDis = 0.01f;
    //射线高度
    public float castY = 0.03f;

    [Space(10)]
    public Color lineColor = new Color(0, 0.96f, 0.14f);

    private GameObject frontTxtMesh;
    private GameObject backtTxtMesh;
    private GameObject leftTxtMesh;
    private GameObject rightTxtMesh;

    private float currAngle;
    private bool started = false;

    private bool isShowDistance;

    public bool IsShowDistance
    {
        get
        {
            return isShowDistance;
        }

        set
        {
            isShowDistance = value;
            // Hides the labels at once; setting true shows nothing until the next LateUpdate.
            if(!isShowDistance)
            {
                Disable();
            }
        }
    }

    private Transform objT;

    public void Do(Transform _objT, Vector3 _size)
    {
        objT = _objT;
        size = _size;

        // cHd is the angle of the size's diagonal and c is its length: for x 0.6 and z 0.8, cHd is
        // about 0.927 rad (53.13 degrees) and c = 0.6 / 0.6 = 1.0.
        cHd = Mathf.Atan2(size.z, size.x);
        c = size.x / Mathf.Cos(cHd);
        y = _size.y;

        // float.MinValue never equals a real rotation, so the first LateUpdate always recomputes
        // the extents.
        currAngle = float.MinValue;
        started = true;
    }

    public void Disable()
    {
        if (frontTxtMesh != null)
            frontTxtMesh.SetActive(false);
        if (backtTxtMesh != null)
            backtTxtMesh.SetActive(false);
        if (leftTxtMesh != null)
            leftTxtMesh.SetActive(false);
        if (rightTxtMesh != null)
            rightTxtMesh.SetActive(false);
    }

    void LateUpdate()
    {
        if (!started || objT == null)
        {
            return;
        }

        Vector3 pos = objT.position;
        // Rays start castY (0.03 by default) above the object's position.
        pos.y += castY;
        if (currAngle !=  objT.transform.localRotation.eulerAngles.y)
        {
            DoRectPosLength();
        }
        Vector3 frontPos;
        Vector3 backPos;
        Vector3 leftPos;
        Vector3 rightPos;

        float frontDis;
        float backDis;
        float leftDis;
        float rightDis;

        // All four casts run before the IsShowDistance check, because RectCast also performs the
        // snapping.
        bool f = RectCast(pos, out frontPos, out frontDis, CastF.front);
        bool b = RectCast(pos, out backPos, out backDis, CastF.back);
        bool l = RectCast(pos, out leftPos, out leftDis, CastF.left);
        bool r = RectCast(pos, out rightPos, out rightDis, CastF.right);

        if (!IsShowDistance)
        {
            return;
        }

        frontTxtMesh = SetTextMesh(f, pos, frontPos, frontDis, 0);
        backtTxtMesh = SetTextMesh(b, pos, backPos, backDis, 1);
        leftTxtMesh = SetTextMesh(l, pos, leftPos, leftDis, 2);
        rightTxtMesh = SetTextMesh(r, pos, rightPos, rightDis, 3);

    }

    private void DoRectPosLength()
    {
        float angle = objT.transform.localRotation.eulerAngles.y;
        // For angles above 270 or between 90 and 180, the sign is flipped before use (300 becomes
        // -300), and currAngle keeps the flipped value.
        if(angle>270||(angle>90 && angle<180))
        {
            angle = -angle;
        }
        currAngle = angle;

        lengthZ = RectPosLength(currAngle, 0);
        lengthX = RectPosLength(currAngle, 2);

        lengthZ0 = lengthZ + adsorptionDis;
        lengthX0 = lengthX + adsorptionDis;
    }

    private float RectPosLength(float _angle, int id)
    {
        float dis = 0;
        if (id == 0 || id == 1)
        {
            // Z extent is |cos(90 - diagonal angle - angle)| * c. With the 0.6 by 0.8 example at
            // angle 0 this is cos(36.87 degrees) * 1.0 = 0.8, and the x branch gives cos(53.13
            // degrees) * 1.0 = 0.6, which are the size components themselves.
            float modelADAngleY = 90 - cHd * Mathf.Rad2Deg;
            dis = Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * Mathf.Abs(modelADAngleY - _angle))) * c;
        }
        else
        {
            float modelADAngleY = cHd * Mathf.Rad2Deg;
            dis = Mathf.Abs(Mathf.Cos(Mathf.Deg2Rad * Mathf.Abs(modelADAngleY - _angle))) * c;
        }
        return dis;
    }

    private GameObject SetTextMesh(bool b, Vector3 pos, Vector3 _pos, float _dis, int id)
    {
        GameObject txtMesh = null;
        Vector3 pos0 = pos;
        Vector3 _pos0 = _pos;

        // Both ends are moved to height y from Do, so lines and labels sit at the object's height
        // rather than the ray height.
        pos0.y = _pos0.y = y;
        switch (id)
        {
            case 0:
                txtMesh = frontTxtMesh;
                // The start point moves from the pivot out to the face on that side, using the
                // current extent.
                pos0.z += lengthZ;
                break;
            case 1:
                txtMesh = backtTxtMesh;
                pos0.z -= lengthZ;
                break;
            case 2:
                txtMesh = leftTxtMesh;
                pos0.x -= lengthX;
                break;
            case 3:
                txtMesh = rightTxtMesh;
                pos0.x += lengthX;
                break;
            default:
                break;
        }
        // A miss or a too-close hit hides any existing label and returns it, so LateUpdate keeps
        // the reference.
        if (!b)
        {
            if (txtMesh != null)
                txtMesh.SetActive(false);
            return txtMesh;
        }
        if (txtMesh != null)
        {
            // Format "0.###" keeps up to three decimals: 0.7 becomes "0.7m" and 1.23456 becomes
            // "1.235m".
            txtMesh.GetComponent<TextMesh>().text = _dis.ToString("0.###") + "m";
            txtMesh.transform.position = (pos0 + _pos0) * 0.5f;
        }
        else
        {
            // The first time a side is shown, its label is created at the midpoint between face
            // and hit.
            txtMesh = GenRuleMesh((pos0 + _pos0) * 0.5f, _dis, id);
        }

        txtMesh.SetActive(true);

        DrawLine(pos0, _pos0, lineColor, id);

        return txtMesh;
    }

    private void DrawLine(Vector3 pos, Vector3 _pos, Color color, int id)
    {
        // Besides the main line, each end gets a 0.24-long tick across it: along x for front and
        // back (ids 0 and 1), along z for left and right.
        zaltevan.Gizmos.DrawLine(pos, _pos, color);
        Vector3 pos01 = pos;
        Vector3 pos02 = pos;
        Vector3 _pos01 = _pos;
        Vector3 _pos02 = _pos;
        if (id == 0 || id == 1)
        {
            pos01.x -= 0.12f;
            pos02.x += 0.12f;
            _pos01.x -= 0.12f;
            _pos02.x += 0.12f;
        }
        else
        {
            pos01.z -= 0.12f;
            pos02.z += 0.12f;
            _pos01.z -= 0.12f;
            _pos02.z += 0.12f;
        }

        zaltevan.Gizmos.DrawLine(pos01, pos02, color);
        zaltevan.Gizmos.DrawLine(_pos01, _pos02, color);
    }

    private bool RectCast(Vector3 pos, out Vector3 _pos, out float _dis, CastF castF)
    {
        Vector3 dir = Vector3.forward;

        Vector3 pos0 = Vector3.zero;
        // l0 is the extent on the cast axis; it starts as lengthZ and switches to lengthX for left
        // and right.
        float l0 = lengthZ;
        switch (castF)
        {
            case CastF.front:
                dir = Vector3.forward;
                pos0.z += lengthZ;
                break;
            case CastF.back:
                dir = Vector3.back;
                pos0.z -= lengthZ;
                break;
            case CastF.left:
                dir = Vector3.left;
                pos0.x -= lengthX;
                l0 = lengthX;
                break;
            case CastF.right:
                dir = Vector3.right;
                pos0.x += lengthX;
                l0 = lengthX;
                break;
            default:
                break;
        }

        // Hits count on the floor, wall, default and furniture layers; Layer_Default is OR-ed in
        // without a cast, unlike the others.
        int layer_mask = (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskFloor3d |
            (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskWall3d |
            X_SingletonMonoBehaviour<PublicManager>.Instance.Layer_Default |
            (int)X_SingletonMonoBehaviour<PublicManager>.Instance.layerMaskFurniture;

        RaycastHit hit;
        if (Physics.Raycast(pos, dir, out hit, 200, layer_mask))
        {
            _pos = hit.point;
            // The reported distance runs from the face point, not the pivot: with lengthZ 0.8 and
            // a hit 1.5 ahead, _dis is 0.7.
            _dis = Vector3.Distance(pos + pos0, _pos);
            // Only hits more than 0.2 beyond the extent are shown: with lengthZ 0.8, a hit at 1.5
            // passes (1.5 > 1.0), while one at 0.9 is treated as touching.
            if (Vector3.Distance(pos, _pos) > l0 + 0.2f)
            {
                return true;
            }

            if(IsAdsorption)
            {
                OnAdsorption(castF, pos, _pos);
            }

            return false;
        }
        else
        {
            _pos = Vector3.zero;
            _dis = 0;
            return false;
        }
    }

    /// <summary>
    /// 对齐
    /// </summary>
    /// <param name="castF"></param>
    /// <param name="pos"></param>
    /// <param name="_pos"></param>
    private void OnAdsorption(CastF castF, Vector3 pos, Vector3 _pos)
    {
        // Snapping acts only when the object's parent has a TransfromMgr, and it moves that
        // parent, not objT.
        if(!objT.parent.GetComponent<TransfromMgr>())
        {
            return;
        }

        Vector3 pos0 = objT.parent.position;

        //根据点差值影响对象的对齐动作
        switch (castF)
        {
            case CastF.front:
                // Only the cast axis is changed, so the face lies lengthZ0 or lengthX0 from the
                // hit; for example, a front hit at z 5.0 with lengthZ0 0.81 sets the parent's z to
                // 4.19.
                pos0.z = _pos.z - lengthZ0;
                break;
            case CastF.back:
                pos0.z = _pos.z + lengthZ0;
                break;
            case CastF.left:
                pos0.x = _pos.x + lengthX0;
                break;
            case CastF.right:
                pos0.x = _pos.x - lengthX0;
                break;
            default:
                break;
        }

        // The position is written only when it differs, so a snapped object is not reassigned
        // every frame.
        if (pos0 != objT.parent.position)
        {
            objT.parent.position = pos0;
        }
    }

    private GameObject GenRuleMesh(Vector3 pos, float v, int index = 0)
    {
        // Loads the label prefab from the Resources path "Gizmo/3dRuler", which must carry a
        // TextMesh since its text is set directly. It is parented under this singleton, scaled to
        // 0.1 and tilted 90 degrees about x so it lies flat.
        GameObject ruleObj = Instantiate(Resources.Load("Gizmo/3dRuler") as GameObject) as GameObject;
        ruleObj.GetComponent<TextMesh>().text = v.ToString("0.###") + "m";
        ruleObj.transform.SetParent(transform);
        ruleObj.name = index + "_xian";
        ruleObj.transform.localScale = Vector3.one * 0.1f;
        ruleObj.transform.localEulerAngles = new Vector3(90, 0, 0);
        ruleObj.transform.position = pos;
        return ruleObj;
    }

    /// <summary>
    /// The order matches the ids 0 to 3 that LateUpdate passes to SetTextMesh.
    /// </summary>
    public enum CastF
    {
        front,
        back,
        left,
        right,
    }
}
