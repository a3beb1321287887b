using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saves the view around the first-person camera as the six faces of a cube map (the panorama of
/// the sample) under the panorama folder, then shares the front face. The button stays off meanwhile.
/// </summary>
public static class SaveCubeMap
{
    public static int faceSize = 1024;

    // Face names and camera rotations, relative to the camera's heading so "front" is where it looks.
    static readonly string[] faces = { "front", "right", "back", "left", "up", "down" };
    static readonly Vector3[] angles = { Vector3.zero, new Vector3(0, 90, 0), new Vector3(0, 180, 0), new Vector3(0, -90, 0), new Vector3(-90, 0, 0), new Vector3(90, 0, 0) };

    public static void Creat(model_sample sample, Button btn, Transform camTrans)
    {
        btn.interactable = false;
        btn.StartCoroutine(CreatIE(sample, btn, camTrans));
    }

    static IEnumerator CreatIE(model_sample sample, Button btn, Transform camTrans)
    {
        yield return new WaitForEndOfFrame();

        string dir = UTool.GetDirectory(UTool.Directory_Panorama, sample == null ? "common" : sample.sample_id.ToString());
        GameObject go = new GameObject("SaveCubeMap", typeof(Camera));
        RenderTexture rt = new RenderTexture(faceSize, faceSize, 24);
        Texture2D tex = new Texture2D(faceSize, faceSize, TextureFormat.RGB24, false);
        bool saved = false;
        try
        {
            // A square camera with a 90 degree view, seeing what the first-person camera sees.
            Camera cam = go.GetComponent<Camera>();
            Camera src = camTrans.GetComponent<Camera>();
            if (src != null)
            {
                cam.clearFlags = src.clearFlags;
                cam.backgroundColor = src.backgroundColor;
                cam.cullingMask = src.cullingMask;
                cam.nearClipPlane = src.nearClipPlane;
                cam.farClipPlane = src.farClipPlane;
            }
            cam.enabled = false;
            cam.fieldOfView = 90;
            cam.aspect = 1;
            cam.targetTexture = rt;
            go.transform.position = camTrans.position;

            Quaternion heading = Quaternion.Euler(0, camTrans.eulerAngles.y, 0);
            for (int i = 0; i < faces.Length; i++)
            {
                go.transform.rotation = heading * Quaternion.Euler(angles[i]);
                cam.Render();
                RenderTexture.active = rt;
                tex.ReadPixels(new Rect(0, 0, faceSize, faceSize), 0, 0);
                tex.Apply();
                RenderTexture.active = null;
                File.WriteAllBytes(dir + faces[i] + ".jpg", tex.EncodeToJPG());
            }
            saved = true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
        UnityEngine.Object.Destroy(tex);
        UnityEngine.Object.Destroy(rt);
        UnityEngine.Object.Destroy(go);
        btn.interactable = true;

        if (!saved)
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "全景图保存失败！"), null, null);
            yield break;
        }
        X_SingletonMonoBehaviour<ShareSdkMgr>.Instance.Share(sample?.name, sample?.intro, dir + faces[0] + ".jpg", "", () =>
        {
            X_SingletonMonoBehaviour<MesMgr>.Instance.CreateBt(new MesSet("提示", "已分享！"), null, null);
        });
    }
}
