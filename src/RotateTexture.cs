/*
 * Pushes an angle to the target material's _RotatorCol float, scaled by angleZ, once on Start and
 * again whenever angle differs from the last value pushed.
 */
using UnityEngine;

public class RotateTexture : MonoBehaviour
{
    private float angleZ = 0.008722222f;
    public Renderer target;

    public float angle;
    private float lastAngle;
    // Use this for initialization
    void Start()
    {

        if (target == null)
        {
            target = GetComponent<Renderer>();
        }

        SetMaterialRotate();

    }


    // Update is called once per frame
    void Update()
    {

        if (angle != lastAngle)
        {
            SetMaterialRotate();
        }

    }

    void SetMaterialRotate()
    {
        Quaternion q = Quaternion.Euler(0, 0, angle);
        // For an angle of 90 the shader receives 90 * 0.008722222, about 0.785.
        float c = angle * angleZ;
        if (target != null)
        {
            target.material.SetFloat("_RotatorCol", c);
            // Updated only when a renderer exists, so with no target Update retries every frame.
            lastAngle = angle;
        }
    }

    public void SetMaterialRotate(float value)
    {
        angle = value;
        SetMaterialRotate();
    }
}
