/*
 * Share invokes the supplied callback immediately when it is non-null; title, content, image path
 * and URL are not read.
 */
using UnityEngine;

public class ShareSdkMgr : X_SingletonMonoBehaviour<ShareSdkMgr>
{
    public override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        SetKey();
    }

    void SetKey()
    {
    }

    public void Share(string title, string cont, string imgPath, string url, System.Action action)
    {
        if (action != null)
            action();
    }

    public void SetConfig()
    {
    }
}
