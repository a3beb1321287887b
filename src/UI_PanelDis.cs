/*
 * Places the popup panel beside a given point. Init reads the container and panel sizes and builds
 * the bounds from clampPos. RectPos then puts the panel right or left and above or below the
 * point, showing bg0 or bg1 for the chosen side, and opens it. The full-screen background button
 * is wired to Close.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// ui自动分配弹出界面
/// </summary>
public class UI_PanelDis : MonoBehaviour {

    public Button onbgBtn;
    public GameObject panel;
    /// <summary>
    /// Margin taken off the right and top limits before testing whether the panel fits.
    /// </summary>
    public float rongCuo = 50;
    /// <summary>
    /// x is the horizontal gap from the point; y pulls the panel back toward the point vertically.
    /// </summary>
    public Vector2 jianGe = new Vector2(40, 80);
    public Vector4 rect;
    public Vector2 startPos;
    public Image bg0;
    public Image bg1;
    public float time=0.3f;

    Vector2 size;

    void Start () {
		
	}

    private void OnEnable()
    {
        onbgBtn.onClick.AddListener(Close);
    }

    private void OnDisable()
    {
        onbgBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 初始化入口
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="clampPos"></param>
    public void Init( Vector2 _pos,Vector4 clampPos) {
        Vector2 _rect= GetComponent<RectTransform>().rect.size;

        size = panel.GetComponent<RectTransform>().rect.size;

        // Example: a 1080x1920 container with clampPos (0, 100, 200, 0) gives a right limit rect.y
        // of 980 and a top limit rect.z of 1720.
        rect = new Vector4(clampPos.x, _rect.x - clampPos.y, _rect.y - clampPos.z, clampPos.w);
        RectPos(_pos);

        onbgBtn.gameObject.SetActive(true);

    }
    //返回窗口测试位置
    void RectPos(Vector2 _pos) {
        Vector2 _pos2 = Vector2.zero;

        //左右修正
        if (_pos.x + size.x < rect.y- rongCuo)
        {
            _pos2.x = _pos.x+ size.x *0.5f + jianGe.x  ;
            bg0.gameObject.SetActive(true);
            bg1.gameObject.SetActive(false);
        }
        else
        {
            _pos2.x = _pos.x - size.x * 0.5f -jianGe.x;
            bg0.gameObject.SetActive(false);
            bg1.gameObject.SetActive(true);
        }
        //上下修正
        if (_pos.y + size.y <rect.z-rongCuo)
        {
            // With a panel 300 tall and jianGe.y 80, the centre goes to pos.y + 150 - 80, so the
            // panel sits just above the point.
            _pos2.y = _pos.y +size.y *0.5f - jianGe.y;
        }
        else
        {
            _pos2.y = _pos.y - size.y * 0.5f + jianGe.y;
        }
        // The result is written to the world position, so the point and the bounds must be in that
        // same space.
        panel.transform.position = _pos2;

        Open();
    }
    /// <summary>
    /// 打开窗口
    /// </summary>
    void Open()
    {
        panel.SetActive(true);
    }
    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void Close() {
        Closed();
    }

    void OnHunayuan(float f) {
        // Sets every active Graphic under the panel to alpha f at once, since the fade duration is
        // zero.
        foreach (Graphic _g in panel.GetComponentsInChildren<Graphic>())
        {
            _g.DOFade(f,0);
        }

    }
    void Closed(){
    }
}
