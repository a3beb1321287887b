using UnityEngine;

/// <summary>
/// On DrawerMgr.loadingPrefab, the marker put where a goods model is being downloaded: it shows the
/// goods' name and the download progress, and removes itself when the progress reaches 1
/// (HttPItemX reports 1 for a failed load as well, so the marker never stays behind).
/// </summary>
public class LoadingGoods : MonoBehaviour
{
    public TextMesh progressText;
    public model_goods data;
    /// <summary>The uuid of the Goods being loaded, when DrawerMgr gives one.</summary>
    public string uuid = "";

    public void Init(model_goods _data, string _uuid = "")
    {
        data = _data;
        uuid = _uuid;
        ProcessInit(0);
    }

    /// <summary>Download progress, 0 to 1.</summary>
    public void ProcessInit(float progress)
    {
        progressText.text = data.name + " " + Mathf.RoundToInt(Mathf.Clamp01(progress) * 100) + "%";
        if (progress >= 1)
        {
            Destroy(gameObject);
        }
    }

    public void RefreshLoading(float progress)
    {
        ProcessInit(progress);
    }
}
