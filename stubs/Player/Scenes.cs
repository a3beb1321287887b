// The scenes of the app, built in code (the host's part): what each scene holds that the code reads.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    public static void Register()
    {
        SceneManager.BuildOrder.AddRange(new[] { "Start", "Main", "ResourceViewer" });
        SceneManager.Builders["Start"] = () => new GameObject("X_Start", typeof(X_Start));
        SceneManager.Builders["Main"] = () => new GameObject("X_Main", typeof(X_Main));
    }
}
