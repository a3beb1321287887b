/// <summary>
/// Singleton whose OC shows or hides its own GameObject; calling OC() with no argument hides it.
/// </summary>
public class LoadingUpdateCicle : X_SingletonMonoBehaviour<LoadingUpdateCicle>
{
	private void Start()
	{
	}

	public void OC(bool b = false)
	{
		base.gameObject.SetActive(b);
	}
}
