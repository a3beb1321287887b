// Stand-in for the CaptureAndSave asset (screenshot to the phone's gallery), written from the
// callers in src/. It grabs the screen at the end of the frame as Unity would, which in the
// stand-in world is a blank image of the screen's size, writes it to the given file (JPG for a
// .jpg/.jpeg name, else PNG) and reports through CaptureAndSaveEventListener.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class CaptureAndSaveEventListener
{
    public static event Action<string> onError;
    // Called with the path of the saved file.
    public static event Action<string> onSuccess;

    internal static void Error(string message) => onError?.Invoke(message);
    internal static void Success(string path) => onSuccess?.Invoke(path);
}

public class CaptureAndSave : MonoBehaviour
{
    public string FILENAME_PREFIX = "Screenshot";
    // On Android the gallery is told of the new file through this object; not needed here.
    public GameObject refreshGalleryPrefab;

    public void CaptureAndSaveAtPath(string path)
    {
        StartCoroutine(Capture(path));
    }

    IEnumerator Capture(string path)
    {
        yield return new WaitForEndOfFrame();
        string error = null;
        try
        {
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            string ext = Path.GetExtension(path).ToLowerInvariant();
            byte[] bytes = ext == ".jpg" || ext == ".jpeg" ? tex.EncodeToJPG() : tex.EncodeToPNG();
            Destroy(tex);
            File.WriteAllBytes(path, bytes);
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (error != null) CaptureAndSaveEventListener.Error(error);
        else CaptureAndSaveEventListener.Success(path);
    }
}

// The Android gallery refresher that CaptureAndSave is handed; there is no gallery to refresh.
public class RefreshGalleryWrapper : MonoBehaviour
{
}
