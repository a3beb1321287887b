/*
 * Each frame, copies the camera's yaw onto this object's local rotation and leaves pitch and roll
 * alone; SetCam also sets the pitch, 60 degrees by default. Nothing happens while cam is null.
 */
using UnityEngine;

public class LightRot : MonoBehaviour
{
    public Transform cam;

    // Update is called once per frame
    void Update()
    {
        if (cam == null)
            return;

        var rot = transform.localRotation.eulerAngles;
        var camrot = cam.localRotation.eulerAngles;
        rot.y = camrot.y;

        transform.localRotation = Quaternion.Euler(rot);
    }

    public void SetCam(Transform camT, float x = 60)
    {
        this.cam = camT;

        var rot = transform.localRotation.eulerAngles;
        rot.x = x;
        transform.localRotation = Quaternion.Euler(rot);
    }
}
