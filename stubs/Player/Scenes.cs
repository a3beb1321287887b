// Part of the Unity player stand-in: the scenes of the app, built in code (the host's part): what each scene holds that the code reads,
// written in the stand-in's plain asset format (see stubs/Unity/AssetBundle/AssetBundle.cs) and
// loaded as a bundle that stays loaded, as the player's built-in scenes would.
using System.Text;
using UnityEngine;

/// <summary>
/// Program calls Register before loading scene "Start". The text defines that scene along with
/// Main, ResourceViewer and the prefabs that Main's field lines name, such as messageA and wall2d.
/// Unity's player builds its scenes from the project's assets; here every object, component and
/// wired reference is only what the text lists.
/// </summary>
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
    child goods2DContainer {Rect}
    field Graphic2DHelper.GoodsContainer goods2DContainer
    field Graphic2DHelper.goods2dImgPrefab goods2d
    field Graphic2DHelper.door2dImgPrefab door2d
    child plan {Rect} {U}Canvas {U}UI.GraphicRaycaster
      field {U}Canvas.sortingOrder 1
      child rule2DParent {Rect}
        rect 0 0 0 0 0 0 0 0
      child tester {Rect}
        rect 0 0 0 0 0 0 0 0
        child testRule {Rect} Rule2D
        child testRect {Rect} {U}UI.Image
          child w1 {Rect} {U}UI.Text
          child w2 {Rect} {U}UI.Text
          child h1 {Rect} {U}UI.Text
          child h2 {Rect} {U}UI.Text
      child handlerParent {Rect}
        rect 0 0 0 0 0 0 0 0
    field Graphic2DHelper.handlerParent plan/handlerParent
    field Graphic2DHelper.rule2DParent plan/rule2DParent
    field Graphic2DHelper.wall2DPrefab wall2d
    field Graphic2DHelper.handlerPrefab corner_handler
    field Graphic2DHelper.rulePrefab rule2d
    field Graphic2DHelper.tester.testRule plan/tester/testRule
    field Graphic2DHelper.tester.testRule2D plan/tester/testRule
    field Graphic2DHelper.tester.testRect plan/tester/testRect
    field Graphic2DHelper.tester.RectRule2dList plan/tester/testRect/w1
    field Graphic2DHelper.tester.RectRule2dList plan/tester/testRect/w2
    field Graphic2DHelper.tester.RectRule2dList plan/tester/testRect/h1
    field Graphic2DHelper.tester.RectRule2dList plan/tester/testRect/h2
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
prefab goods2d {Rect} {U}UI.RawImage
prefab door2d {Rect}
  child image {U}UI.RawImage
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
prefab wall2d {Rect} {U}MeshFilter {U}MeshRenderer {U}MeshCollider PolyMesh Wall2D
  tag Wall2D
prefab corner_handler {Rect} {U}UI.Image CornerHandler
  rect 0.5 0.5 0.5 0.5 0 0 24 24
prefab rule2d {Rect} Rule2D
";

    public static void Register()
    {
        // Loads the app's assembly, whose types the scenes name.
        System.Reflection.Assembly.Load(typeof(X_Start).Assembly.GetName());
        AssetBundle.LoadFromMemory(Encoding.UTF8.GetBytes(Text));
    }
}
