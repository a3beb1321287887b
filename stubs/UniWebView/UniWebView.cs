// Stand-in for the UniWebView component (a native web view over the app), written from the
// callers in src/. There is no web view in the stand-in world: it keeps its frame and
// logs what it is asked to load; no page ever loads, so its events do not fire.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewMessage
{
    public string Path { get; }
    public string RawMessage { get; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

    public event PageFinishedDelegate OnPageFinished;
    public event MessageReceivedDelegate OnMessageReceived;

    // The view's place on the screen, in points.
    public Rect Frame { get; set; }

    public void Load(string url)
    {
        Debug.Log("UniWebView load: " + url);
    }

    // Shows the view; completionHandler runs once it is shown (at once, as there is no animation).
    public bool Show(bool fade, UniWebViewTransitionEdge edge, float duration, Action completionHandler)
    {
        completionHandler?.Invoke();
        return true;
    }

    public bool Hide(bool fade, UniWebViewTransitionEdge edge, float duration, Action completionHandler)
    {
        completionHandler?.Invoke();
        return true;
    }
}
