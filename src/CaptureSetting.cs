/*
 * Singleton that takes screenshots in three ways. It can save through a CaptureAndSave child into
 * a DCIM/Screenshots folder, read the screen into a Texture2D for a callback, or write a JPG under
 * persistentDataPath/ARJT and pass its path to a callback. Each entry point first makes sure the
 * child helpers exist.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Android;

public class CaptureSetting : X_SingletonMonoBehaviour<CaptureSetting>
{
	private string url;

	public CaptureAndSave captureAndSave;

	/// <summary>
	/// Creates the CaptureAndSave and RefreshGalleryWrapper children once, and wires the wrapper in
	/// as the refresh gallery prefab.
	/// </summary>
	private void SetChild()
	{
		if (captureAndSave == null)
		{
			GameObject gameObject = new GameObject("CaptureAndSave", typeof(CaptureAndSave));
			gameObject.transform.SetParent(base.transform);
			gameObject.GetComponent<CaptureAndSave>().FILENAME_PREFIX = "JH_ARScreenshot";
			GameObject gameObject2 = new GameObject("RefreshGalleryWrapper", typeof(RefreshGalleryWrapper));
			gameObject2.transform.SetParent(base.transform);
			gameObject.GetComponent<CaptureAndSave>().refreshGalleryPrefab = gameObject2;
			captureAndSave = gameObject.GetComponent<CaptureAndSave>();
		}
	}

	public void Capture()
	{
		SetChild();
		// The permission request is not awaited, so the capture continues in the same call
		// whatever the user answers.
		if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
		{
			Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
		}
		// The base is persistentDataPath as cut at "/Android" by RectTool.CutoutStr_Last.
		url = RectTool.CutoutStr_Last(Application.persistentDataPath, "/Android") + "/DCIM/Screenshots";
		if (!Directory.Exists(url))
		{
			Directory.CreateDirectory(url);
		}
		if (captureAndSave)
		{
			url = url + "/ARJT_" + RectTool.GetTimeStamp(true) + ".jpg";
		}
		if (captureAndSave)
		{
			captureAndSave.CaptureAndSaveAtPath(url);
		}
	}

	public void CaptureTex(Action<Texture2D> action)
	{
		SetChild();
		StartCoroutine(CaptureTexIE(action));
	}

	private IEnumerator CaptureTexIE(Action<Texture2D> action)
	{
		// Reading pixels waits for the end of the frame so that the fully rendered screen is
		// captured.
		yield return new WaitForEndOfFrame();
		try
		{
			Texture2D texture2D = new Texture2D(Screen.width, Screen.height);
			texture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, recalculateMipMaps: true);
			texture2D.Apply();
			// The callback receives the new texture, or null if reading failed.
			action?.Invoke(texture2D);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			action?.Invoke(null);
		}
		yield return null;
		StopCoroutine(CaptureTexIE(action));
	}

	public void CaptureTex(Action<string> action)
	{
		SetChild();
		string text = Application.persistentDataPath + "/ARJT";
		if (!Directory.Exists(text))
		{
			Directory.CreateDirectory(text);
		}
		string url = text + "/ARJT_" + RectTool.GetTimeStamp(false) + ".jpg";
		StartCoroutine(SaveImg(url, action));
	}

	private IEnumerator SaveImg(string _url, Action<string> action)
	{
		yield return new WaitForEndOfFrame();
		try
		{
			Texture2D texture2D = new Texture2D(Screen.width, Screen.height);
			texture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, recalculateMipMaps: true);
			texture2D.Apply();
			byte[] bytes = texture2D.EncodeToJPG();
			// The texture is destroyed once encoded; the callback gets the file path, or null on
			// any failure.
			Destroy(texture2D);
			File.WriteAllBytes(_url, bytes);
			action?.Invoke(_url);
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
			action?.Invoke(null);
		}
		yield return null;
		StopCoroutine(SaveImg(_url, action));
	}

	public void OpenDirectory()
	{
	}
}
