using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-app log console: keeps the latest lines handed to it and writes them to the log.
/// </summary>
public class GUIConsole : X_SingletonMonoBehaviour<GUIConsole>
{
    public int maxLines = 100;
    public List<string> lines = new List<string>();

    public void HandleLog(string logString, string stackTrace = "", LogType type = LogType.Log)
    {
        lines.Add(type + ": " + logString);
        if (lines.Count > maxLines)
            lines.RemoveAt(0);
        if (type == LogType.Error || type == LogType.Exception)
            Debug.LogError(logString);
        else
            Debug.Log(logString);
    }
}
