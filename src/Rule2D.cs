/*
 * Draws a UI dimension line between two canvas points, optionally bound to two corners or to a
 * wall. SetWall, SetCorners and UpdateView all end in SetPoints, which rebuilds the segment and
 * offset. Refresh then places, rotates and sizes the rule and writes its length label. The rule's
 * graphics are hidden whenever the measured length is 1 or less.
 */
using Dest.Math;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rule2D : MonoBehaviour
{
    public Image imgCom;
    //用来显示文本距离
    public Text txt;
    public RectTransform txtBack;
    [HideInInspector]
    public Vector2 startPoint;
    [HideInInspector]
    public Vector2 endPoint;

    // The segment this rule corresponds to
    private Segment2 segment;
    private Vector2 vecOffset = Vector2.zero;

    public Corner c1;
    public Corner c2;

    private List<Graphic> listGraphics;

    [HideInInspector]
    public Wall mWall;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        // Also collected lazily in Refresh, because SetPoints can run before Start.
        listGraphics = new List<Graphic>(GetComponentsInChildren<Graphic>());
    }

    public Vector3 GetCenter()
    {
        // Midpoint of the two points; for example, (0,0) and (100,40) give (50,20).
        return startPoint + (endPoint - startPoint) / 2;
    }

    // Corners that this rule connects
    public void SetCorners(Corner co1, Corner co2)
    {
        c1 = co1;
        c2 = co2;
        SetPoints(c1.ToVector2D(), c2.ToVector2D());
    }

    //设置墙信息
    public void SetWall(Wall wall)
    {
        mWall = wall;
        SetCorners(mWall.C1, mWall.C2);
    }


    void OnDestroy()
    {
        imgCom = null;
    }

    public void UpdateView()
    {
        SetPoints(c1.ToVector2D(), c2.ToVector2D());
    }

    // Set the points this rule measures distance between and update the visual
    public void SetPoints(Vector3 pt0, Vector3 pt1)
    {
        startPoint = pt0;
        endPoint = pt1;
        UpdateEdge();
        Refresh();
    }

    // Update the segment and vectors for this measurement
    private void UpdateEdge()
    {
        segment = new Segment2(startPoint, endPoint);
        // Shifts the rule 15 canvas units along the negated outward normal, so it sits beside the
        // edge rather than on it.
        vecOffset = -NormalEx.GetOutwardsNormal(segment) * 15;
    }

    private void UpdateRuleRotation()
    {
        Vector3 v2 = txtBack.parent.eulerAngles;
        if (v2.z >= 90 && v2.z < 270)
        {
            // Keeps the label readable: a parent at 120 degrees gives 300 and one at 200 gives 20,
            // while angles outside [90,270) are kept.
            v2.z = (v2.z + 180) % 360;
        }
        txtBack.eulerAngles = v2;
    }

    // Refresh the position and scale of the rule
    private void Refresh()
    {
        Vector2 n0 = startPoint + vecOffset;
        Vector2 n1 = endPoint + vecOffset;
        (transform as RectTransform).anchoredPosition = n0;
        UIHelper.SetEulerAngles(transform, n0, n1);

        float n = Vector2.Distance(n0, n1);
        UIHelper.SetUIWidth(transform as RectTransform, n);

        // This fallback length is measured after converting the offset canvas points to 3D. With
        // both corners set, the corner-to-corner 3D distance replaces it, so the offset does not
        // change the shown value.
        float centerDistance = Vector3.Distance(n0.ToVector3D_Canvas23D(), n1.ToVector3D_Canvas23D());
        if (c1 != null && c2 != null)
        {
            centerDistance = Vector3.Distance(c1.ToVector3D(), c2.ToVector3D());
        }

        txt.text = centerDistance.ToFixed(2) + "M";

        UpdateRuleRotation();

        //隐藏规则：如果距离不大于某值则隐藏
        if (listGraphics == null)
            Init();
        bool active = (centerDistance > 1f);
        UIHelper.SetUIsEnabledSafe(listGraphics, active);
    }

    // Get the position on the line at ratio (0~1)
    public Vector3 GetPosition(float ratio)
    {
        // Needs the segment built by SetPoints; ratio scales the full segment length from P0 along
        // Direction.
        return segment.P0 + segment.Direction * segment.GetLength() * ratio;
    }
}
