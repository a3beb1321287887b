/*
 * Spins a RawImage while loading is true and forwards the button's click to one callback set
 * through SetSure.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateCicle : MonoBehaviour
{
    public RawImage image;
    public Button sureB;
    public bool loading = true;
    private System.Action action;


    private void OnEnable()
    {
        if (sureB != null)
        {
            sureB.onClick.AddListener(() =>
            {
                action?.Invoke();
            });
        }
    }
    private void OnDisable()
    {
        if (sureB != null)
        {
            // Removes every click listener on the button, not only the one added above.
            sureB.onClick.RemoveAllListeners();
        }
    }
    public void SetSure(System.Action _action)
    {
        action = _action;
    }

    void Update()
    {
        if (loading)
        {
            if (image)
            {
                // Lowers the z angle by 2 degrees per frame, so speed depends on frame rate: about
                // 120 degrees per second at 60 fps.
                image.transform.localRotation = Quaternion.Euler(image.transform.localRotation.eulerAngles - Vector3.forward * 2);
            }
        }
    }
}
