// The scenes of the app, built in code (the host's part): what each scene holds that the code reads,
// written in the stand-in's plain asset format (see stubs/Unity/AssetBundle/AssetBundle.cs) and
// loaded as a bundle that stays loaded, as the player's built-in scenes would.
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    const string U = "UnityEngine.";
    const string Rect = U + "RectTransform";

    static readonly string Text = $@"
bundle player_scenes
scene Start
  child X_Start X_Start
scene Main
  child Camera_UI {U}Camera
  child EventSystem {U}EventSystems.EventSystem
  child UserMgr UserMgr
  child Canvas {Rect} {U}Canvas {U}UI.CanvasScaler {U}UI.GraphicRaycaster {U}CanvasGroup X_WindowManager
    child panel {Rect}
      child root_panel {Rect}
      child root_navigation {Rect}
      child root_low {Rect}
      child root_overlap {Rect}
      child root_popup {Rect}
    child MesMgr {Rect} MesMgr
      child mesP {Rect}
      field MesMgr.mesObjA messageA
      field MesMgr.mesObjAB messageB
      field MesMgr.mesObjC messageC
    child LoadingUpdateCicle {Rect} {U}UI.Image LoadingUpdateCicle
    field X_WindowManager.panel panel
    field X_WindowManager.rootParentList panel/root_panel
    field X_WindowManager.rootParentList panel/root_navigation
    field X_WindowManager.rootParentList panel/root_low
    field X_WindowManager.rootParentList panel/root_overlap
    field X_WindowManager.rootParentList panel/root_popup
  child X_Main X_Main
scene ResourceViewer
  child ResourceViewerMgr ResourceViewerMgr
prefab messageA {Rect} MessageA
prefab messageB {Rect} MessageB
prefab messageC {Rect} MessageC
";

    public static void Register()
    {
        // Loads the app's assembly, whose types the scenes name.
        System.Reflection.Assembly.Load(typeof(X_Start).Assembly.GetName());
        SceneManager.BuildOrder.AddRange(new[] { "Start", "Main", "ResourceViewer" });
        AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(Text));
        var main = SceneManager.Builders["Main"];
        SceneManager.Builders["Main"] = () =>
        {
            main();
            // The layers fill the canvas, as the scene's anchors set them.
            foreach (var t in GameObject.Find("Canvas/panel").GetComponentsInChildren<RectTransform>(true))
                if (t.name.StartsWith("root_") || t.name == "panel") Stretch(t);
            Stretch((RectTransform)GameObject.Find("Canvas/MesMgr").transform);
            Stretch((RectTransform)GameObject.Find("Canvas/MesMgr/mesP").transform);
        };
    }

    static void Stretch(RectTransform t)
    {
        t.anchorMin = Vector2.zero;
        t.anchorMax = Vector2.one;
        t.sizeDelta = Vector2.zero;
        t.anchoredPosition = Vector2.zero;
    }
}
