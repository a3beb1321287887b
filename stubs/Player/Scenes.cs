// Part of the Unity player stand-in: the scenes of the app, built in code (the host's part): what each scene holds that the code reads,
// written in the stand-in's plain asset format (see stubs/Unity/AssetBundle/AssetBundle.cs) and
// loaded as a bundle that stays loaded, as the player's built-in scenes would.
using System.Text;
using UnityEngine;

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
      rect 0 0 1 1 0 0 0 0
      child root_panel {Rect}
        rect 0 0 1 1 0 0 0 0
      child root_navigation {Rect}
        rect 0 0 1 1 0 0 0 0
      child root_low {Rect}
        rect 0 0 1 1 0 0 0 0
      child root_overlap {Rect}
        rect 0 0 1 1 0 0 0 0
      child root_popup {Rect}
        rect 0 0 1 1 0 0 0 0
    child MesMgr {Rect} MesMgr
      rect 0 0 1 1 0 0 0 0
      child mesP {Rect}
        rect 0 0 1 1 0 0 0 0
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
  child Graphic2DHelper {Rect} Graphic2DHelper
  child ApartmentMgr ApartmentMgr
  child CursorManager {Rect} CursorManager
scene ResourceViewer
  child ResourceViewerMgr ResourceViewerMgr
    child view
      child resourceCamera {U}Camera SimpleMouseScrollWheel
        position 0 1 -3
        field SimpleMouseScrollWheel.target cameraTarget
        field SimpleMouseScrollWheel.sunLight view/DirectionalLight
      child DirectionalLight {U}Light
      child ShowD
    child cameraTarget
    child container
    field ResourceViewerMgr.resourceCamera view/resourceCamera
    field ResourceViewerMgr.DirectionalLight view/DirectionalLight
    field ResourceViewerMgr.ShowD view/ShowD
prefab messageA {Rect} MessageA
  child sureObj {Rect}
    child onlySureB {Rect} {U}UI.Image {U}UI.Button
  child sureCanObj {Rect}
    child sureB {Rect} {U}UI.Image {U}UI.Button
    child cancelB {Rect} {U}UI.Image {U}UI.Button
  field MessageA.onlySureB sureObj/onlySureB
  field MessageA.sureB sureCanObj/sureB
  field MessageA.cancelB sureCanObj/cancelB
prefab messageB {Rect} MessageB
prefab messageC {Rect} MessageC
";

    public static void Register()
    {
        // Loads the app's assembly, whose types the scenes name.
        System.Reflection.Assembly.Load(typeof(X_Start).Assembly.GetName());
        AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(Text));
    }
}
