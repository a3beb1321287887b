/*
 * Slides a panel in and out with a DOTween move on each click of the Button on the same object,
 * and rotates a second transform to match. Start stores the panel's starting local x as its open
 * position, and the listener is added in OnEnable and removed in OnDisable so it is never
 * registered twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ButtonX_Move_A : MonoBehaviour
{
    public bool isOpen = true;
    public float time = 0.3f;
    public Transform moveT;
    [Space(10)]//参数间隔
    public Transform moveUI;
    private float width;

    void Start()
    {
        if (moveT != null)
        {
            width = moveT.localPosition.x;
        }
    }

    #region MyRegion
    private void OnEnable()
    {
        if (GetComponent<Button>())
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }
    }
    private void OnDisable()
    {
        if (GetComponent<Button>())
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }
    }
    #endregion
    /// <summary>
    /// isOpen flips before the null check, so the state still toggles without moveT. Since isOpen
    /// starts true, the first click closes. Closing moves left by Screen.width: a start x of 100 on
    /// a 1920-wide screen gives -1820, and the true argument snaps to whole units.
    /// </summary>
    private void OnClick()
    {
        isOpen = !isOpen;
        if (moveT == null)
        {
            return;
        }
        if (isOpen)
        {
            moveT.DOLocalMoveX(width, time, true);
            if (moveUI != null)
            {
                moveUI.DOLocalRotate(Vector3.forward * 90, time * 0.5f);
            }
        }
        else
        {
            moveT.DOLocalMoveX(width - Screen.width, time, true);
            if (moveUI != null)
            {
                moveUI.DOLocalRotate(Vector3.zero, time * 0.5f);
            }
        }
    }
}
