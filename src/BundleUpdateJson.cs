/// <summary>
/// Property bag for an update record: an id, a general version plus iOS and Android versions, a
/// mainfest string, an updated flag, and string-to-string maps for scripts, per-platform scripts,
/// androidres and iosres.
/// </summary>
public class BundleUpdateJson
{
	public string id
	{
		get;
		set;
	}

	public string version
	{
		get;
		set;
	}

	public string version_ios
	{
		get;
		set;
	}

	public string version_android
	{
		get;
		set;
	}

	public string mainfest
	{
		get;
		set;
	}

	public bool updated
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<string, string> scripts
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<string, string> scripts_ios
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<string, string> scripts_android
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<string, string> androidres
	{
		get;
		set;
	}

	public System.Collections.Generic.Dictionary<string, string> iosres
	{
		get;
		set;
	}
}
