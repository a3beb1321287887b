/*
 * Singleton front for the scene cameras. It caches a UI camera found by name and a Camera_Other
 * rig that it finds among its children or creates from a Resources prefab on first use. Mode
 * switches and camera positioning are forwarded to that rig. It also loads scenes by name through
 * a coroutine that can close the resource viewer afterwards.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraMgr : X_SingletonMonoBehaviour<CameraMgr>
{
	private string cameraUiS = "Camera_UI";

	private string cam_otherS = "camera_other";

	private Camera cameraUi;

	private Camera_Other _cam_other;

	/// <summary>
	/// Lazy accessor: any member that reaches the rig through it creates the rig on first use.
	/// </summary>
	private Camera_Other cam_other
	{
		get
		{
			if (_cam_other == null)
			{
				GetCamOther();
			}
			return _cam_other;
		}
	}

	public Camera camera3D_FPS_Cam
	{
		get
		{
			if (_cam_other == null)
			{
				GetCamOther();
			}
			return _cam_other.camera3D_FPS;
		}
	}

	public void SetUI(bool b = true)
	{
		// The first call looks up Camera_UI by name and caches it; later calls only toggle it when
		// its active state differs.
		if (cameraUi == null)
		{
			GameObject gameObject = GameObject.Find(cameraUiS);
			if (gameObject && gameObject.GetComponent<Camera>())
			{
				cameraUi = gameObject.GetComponent<Camera>();
				cameraUi.gameObject.SetActive(b);
			}
		}
		else if (cameraUi.gameObject.activeInHierarchy != b)
		{
			cameraUi.gameObject.SetActive(b);
		}
		// Showing the UI hides the whole other-camera rig.
		if (b)
		{
			cam_other.gameObject.SetActive(value: false);
		}
	}

	public void SwitchTo3D()
	{
		cam_other.gameObject.SetActive(value: true);
		cam_other.SetCam(c2d: false, c3d: true);
	}

	public void SwitchToFps()
	{
		cam_other.gameObject.SetActive(value: true);
		cam_other.SetCam(c2d: false, c3d: false, c3d_Fps: true);
		// Places the FPS rig at the origin on X and Z while keeping its height.
		InitFpsPos(Vector3.zero);
	}

	private void GetCamOther()
	{
		if (_cam_other != null)
		{
			return;
		}
		_cam_other = GetComponentInChildren<Camera_Other>();
		if (_cam_other != null)
		{
			return;
		}
		// Loaded from X_UIManager.UI_Dir + "/camera_other". If the instance lacks Camera_Other,
		// the field stays null but the object is still parented here.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(X_UIManager.UI_Dir + "/" + cam_otherS) as GameObject);
		if (gameObject && gameObject.GetComponent<Camera_Other>())
		{
			_cam_other = gameObject.GetComponent<Camera_Other>();
		}
		gameObject.transform.SetParent(base.transform);
	}

	public void InitFpsPos(Vector3 p)
	{
		cam_other.InitFpsPos(p);
	}

	public void InitFpsPos()
	{
		cam_other.InitCamera3DPos();
	}

	public void SetCenterPosition(Vector3 pt)
	{
		cam_other.SetCenterPosition(pt);
	}

	public void UpdateFpsPositionToBuildCenter()
	{
		cam_other.UpdateFpsPositionToBuildCenter();
	}

	public void LoadSence(string sceneName, LoadSceneMode loadSceneMode, float wait = 0.1f, bool closeView = false)
	{
		StartCoroutine(LoadSenceIE(sceneName, loadSceneMode, wait, closeView));
	}

	public IEnumerator LoadSenceIE(string sceneName, LoadSceneMode loadSceneMode, float wait = 0.1f, bool closeView = false)
	{
		// A scene that is already loaded is not loaded again, so closeView then has no effect.
		if (!SceneManager.GetSceneByName(sceneName).isLoaded)
		{
			if (wait > 0f)
			{
				yield return new WaitForSeconds(wait);
			}
			AsyncOperation asy = SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
			yield return asy;
			yield return new WaitForSeconds(0.1f);
			if (closeView && X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance)
			{
				X_SingletonMonoBehaviour<ResourceViewerMgr>.Instance.SetResourceViewerOC(b: false);
			}
		}
		StopCoroutine(LoadSenceIE(sceneName, loadSceneMode, wait, closeView));
	}
}
