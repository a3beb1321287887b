/*
 * Shows the first rear-facing webcam feed in a RawImage as the backdrop of the fake AR view and
 * manages its WebCamTexture. Enabling requests camera permission and opens the feed unless ARMgr
 * is in real AR, and disabling pauses it. OnCam(true) resumes the texture or opens it through
 * CallCamera. OnCam(false, true) stops and discards it, and CallCamera sets ARMgr.isOpenedCam,
 * which ARMgr's start-up waits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MT_Camera : MonoBehaviour
{
    public Camera arCam;
    public RawImage cam_Video;
    public int w_cam = 640;
    public int h_cam = 480;

    /// <summary>
    /// 摄像头是否正在打开
    /// </summary>
    private bool isOpening;
    private WebCamTexture camTexture;

    void Start()
    {
        // Sized for the image's 90° turn: width is the screen height and height keeps the
        // w_cam:h_cam ratio; e.g. a 1920-pixel-high screen at 640×480 gives 1920 × 1440.
        cam_Video.rectTransform.sizeDelta = new Vector2(Screen.height, h_cam * Screen.height / w_cam);
        arCam.transform.localPosition = new Vector3(0, 1.268967f, -1.622812f);
        arCam.transform.localRotation = Quaternion.Euler(new Vector3(35.766f, 0, 0));
    }
    private void OnEnable()
    {
        if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission(UnityEngine.Android.Permission.Camera))
        {
            UnityEngine.Android.Permission.RequestUserPermission(UnityEngine.Android.Permission.Camera);
        }
        if (!ARMgr.isRealAr)
        {
            OnCam(true, false);
        }
    }
    private void OnDisable()
    {
        OnCam(false, false);
    }
    public void OnCam(bool b, bool isnull = false)
    {
        cam_Video.enabled = b;
        if (b == true)
        {
            if (camTexture != null && !camTexture.isPlaying)
                camTexture.Play();
            // isOpening stops a second CallCamera from starting while one is still waiting for
            // authorization.
            if (!camTexture && !isOpening)
                StartCoroutine(CallCamera());
        }
        else
        {
            if (isnull == true)
            {
                if (camTexture != null)
                    camTexture.Stop();
                camTexture = null;
            }

            // Without isnull the texture is only paused, so a later OnCam(true) can resume it.
            if (camTexture != null && camTexture.isPlaying)
                camTexture.Pause();
        }
    }



    /// <summary>
    /// 打开摄像头  
    /// </summary>
    /// <returns></returns>
    IEnumerator CallCamera()
    {
        //正在打开
        isOpening = true;
        yield return 0;
        //请求摄像头权限
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            if (camTexture != null) camTexture.Stop();
            // Takes the first device that is not front-facing, turns the image, then plays at the
            // requested size and 16 fps.
            var d = WebCamTexture.devices;
            string currCam = "";
            for (int i = 0; i < d.Length; i++)
            {
                if (!WebCamTexture.devices[i].isFrontFacing)
                {
                    currCam = WebCamTexture.devices[i].name;
                    break;
                }
            }
            
            TurnFalseArCam();
            camTexture = new WebCamTexture(currCam, w_cam, h_cam, 16);
            cam_Video.texture = camTexture;
            camTexture.Play();
        }

        // Set even when authorization was refused, so ARMgr's start-up wait still ends.
        ARMgr.isOpenedCam = true;
        isOpening = false;
        StopCoroutine(CallCamera());
    }
    // 摄像头默认的转向不对需要顺逆时针调整
    private void TurnFalseArCam(bool isOn=true)
    {
        if(isOn == false)
            cam_Video.rectTransform.localEulerAngles = new Vector3(0, 0,90 );
        else
            cam_Video.rectTransform.localEulerAngles = new Vector3(0, 0, -90);
    }
}
