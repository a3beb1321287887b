/*
 * Holds one rig's cameras, sun light, grid, post-processing object and skybox material, and
 * switches which of them is active. CameraMgr drives it. It also positions the 3D and first-person
 * cameras and remembers a building center for the first-person view.
 */
using UnityEngine;

public class Camera_Other : MonoBehaviour
{
	public Camera camera2D;

	public Camera camera3D;

	public Camera renderCamera;

	public Camera camera3D_FPS;

	public Camera cameraResourceViewer;

	public Camera panoramaSkyboxCam;

	public Light sunlight;

	[Space(10f)]
	public GameObject gridbg;

	[Space(10f)]
	public GameObject postObj;

	[Space(10f)]
	public Material skyM;

	private GameObject cameraPosOjb;

	private Vector3 buildingCenter;

	private void Start()
	{
	}

	public void ChangeTo3d_FirstPerson()
	{
		X_SingletonMonoBehaviour<ApartmentMgr>.Instance.CenterCameraToBuilding();
		SetCam(c3d_Fps: true);
		X_SingletonMonoBehaviour<TransfromMgr>.Instance.cam = camera3D_FPS.GetComponentInChildren<Camera>();
	}

	/// <summary>
	/// Every flag defaults to false, so any camera not named in a call is turned off. The sun
	/// follows c3d but is forced off when cR is on.
	/// </summary>
	public void SetCam(bool c2d = false, bool c3d = false, bool c3d_Fps = false, bool cR = false, bool cpSky = false, bool isPost = false)
	{
		if (camera2D)
		{
			if (gridbg)
			{
				gridbg.SetActive(c2d);
			}
			camera2D.gameObject.SetActive(c2d);
		}
		if (camera3D)
		{
			camera3D.gameObject.SetActive(c3d);
			if (sunlight)
			{
				sunlight.enabled = c3d;
			}
		}
		if (camera3D_FPS)
		{
			// The FPS camera is switched through its parent object, which also carries its
			// position.
			camera3D_FPS.transform.parent.gameObject.SetActive(c3d_Fps);
			// The skybox is set to skyM whenever an FPS camera is assigned, regardless of c3d_Fps.
			RenderSettings.skybox = skyM;
		}
		else
		{
			RenderSettings.skybox = null;
		}
		if (renderCamera)
		{
			renderCamera.gameObject.SetActive(cR);
			if (sunlight && cR)
			{
				sunlight.enabled = false;
			}
		}
		if (panoramaSkyboxCam)
		{
			panoramaSkyboxCam.gameObject.SetActive(cpSky);
		}
		if (postObj)
		{
			postObj.SetActive(isPost);
		}
	}

	public void InitFpsPos(Vector3 p)
	{
		if (camera3D_FPS)
		{
			camera3D_FPS.transform.parent.localPosition = new Vector3(p.x, camera3D_FPS.transform.parent.localPosition.y, p.z);
		}
	}

	public void InitCamera3DPos()
	{
		GameObject gameObject = GameObject.Find("sun");
		cameraPosOjb = GameObject.Find("RoomCamera");
		try
		{
			gameObject = this.camera3D.gameObject;
			if (cameraPosOjb != null)
			{
				cameraPosOjb.SetActive(value: false);
			}
		}
		catch
		{
		}
		camera3D.GetComponent<MouseScrollWheel>().MoveTargetTo(new MouseScrollWheelData(new Vector3(0f, 0f, 0f), new Vector3(50f, -50f, 0f), 11f));
	}

	public void SetCenterPosition(Vector3 pt)
	{
		// A zero vector is ignored, keeping the previous center.
		if (pt != Vector3.zero)
		{
			buildingCenter = pt;
		}
	}

	public void UpdateFpsPositionToBuildCenter()
	{
		// Keeps the camera's current height and moves it to the stored center.
		buildingCenter.y = camera3D_FPS.transform.position.y;
		camera3D_FPS.transform.position = buildingCenter;
	}
}
