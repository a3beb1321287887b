// Part of the Unity player stand-in: the player's UI commands (click, type, toggle, select) and the control state that `tree` prints.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Carries out the player's UI commands on the active object found by the tail of a path, printing
/// to the console why it cannot when the object or its control is missing, or when that control is
/// inactive or not interactable. It also turns an object's components into the bracketed state text
/// that the tree command prints.
/// </summary>
public static class Ui
{
    public static bool Run(string command, string path, string rest)
    {
        switch (command)
        {
            case "click": With<Transform>(path, t => Click(t.gameObject, path)); return true;
            case "type":
                With<InputField>(path, f =>
                {
                    // Typing replaces the field's text, then leaving the field ends the edit.
                    EventSystem.current?.SetSelectedGameObject(f.gameObject);
                    f.ActivateInputField();
                    f.text = rest;
                    f.DeactivateInputField();
                });
                return true;
            case "toggle":
                if (rest != "on" && rest != "off") Console.WriteLine("usage: toggle PATH on|off");
                else With<Toggle>(path, t => t.isOn = rest == "on");
                return true;
            case "select":
                int index;
                if (!int.TryParse(rest, out index)) Console.WriteLine("usage: select PATH INDEX");
                else With<Dropdown>(path, d =>
                {
                    if (index < 0 || index >= d.options.Count) Console.WriteLine("no option " + index + " in " + path + " (" + d.options.Count + " options)");
                    else d.value = index;
                });
                return true;
            default: return false;
        }
    }

    // Runs act on the control of type T at path, or says why it cannot.
    static void With<T>(string path, Action<T> act) where T : Component
    {
        var go = Commands.Find(path);
        var c = go != null ? go.GetComponent<T>() : null;
        if (go == null) Console.WriteLine("not found: " + path);
        else if (c == null) Console.WriteLine("no " + typeof(T).Name + " at " + path);
        else if (c is Selectable s && (!s.IsActive() || !s.IsInteractable())) Console.WriteLine("not interactable: " + path);
        else act(c);
    }

    // A press and release on the object, as the EventSystem sends them for a tap on it.
    static void Click(GameObject go, string path)
    {
        var es = EventSystem.current;
        var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        var down = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go);
        if (click == null && down == null)
        {
            Console.WriteLine("nothing to click at " + path);
            return;
        }
        var sel = (click ?? down).GetComponent<Selectable>();
        if (sel != null && !sel.IsInteractable()) Console.WriteLine("not interactable: " + path);

        BaseRaycaster module;
        var at = ScreenPoint(go, out module);
        var hit = new RaycastResult { gameObject = go, module = module, screenPosition = at };
        var p = new PointerEventData(es)
        {
            position = at, pressPosition = at, clickCount = 1, clickTime = Time.unscaledTime,
            eligibleForClick = true, pointerCurrentRaycast = hit, pointerPressRaycast = hit,
        };
        var selectable = go.GetComponentInParent<Selectable>();
        if (es != null && es.currentSelectedGameObject != (selectable != null ? selectable.gameObject : null)) es.SetSelectedGameObject(null, p);
        // Unity's EventSystem raycasts from the pointer and sends press, release and click to the
        // topmost object there; this sends them straight to the named object, so an object covered
        // by another one still gets them.
        p.pointerPress = ExecuteEvents.ExecuteHierarchy(go, p, ExecuteEvents.pointerDownHandler) ?? click;
        ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
        if (p.pointerPress == click) ExecuteEvents.Execute(click, p, ExecuteEvents.pointerClickHandler);
    }

    // The object's centre on screen: a UI rect's world corners are screen pixels; a 3D object is seen
    // through the camera of an enabled PhysicsRaycaster.
    static Vector2 ScreenPoint(GameObject go, out BaseRaycaster module)
    {
        module = null;
        if (go.transform is RectTransform rt)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas != null) module = canvas.rootCanvas.GetComponent<GraphicRaycaster>();
            return (corners[0] + corners[2]) / 2f;
        }
        foreach (var r in UnityEngine.Object.FindObjectsOfType<PhysicsRaycaster>())
            if (r.isActiveAndEnabled)
            {
                module = r;
                return r.eventCamera.WorldToScreenPoint(go.transform.position);
            }
        return Input.mousePosition;
    }

    public static string Describe(GameObject go)
    {
        var parts = new List<string>();
        foreach (var c in go.GetComponents<Component>())
        {
            string off = c is Selectable s && !s.IsInteractable() ? " disabled" : "";
            switch (c)
            {
                case Text t when t.enabled: parts.Add(Quote(t.text)); break;
                case TextMesh tm: parts.Add(Quote(tm.text)); break;
                case RawImage r when r.enabled && r.texture != null: parts.Add("[image " + r.texture.width + "x" + r.texture.height + "]"); break;
                case Button _: parts.Add("[button" + off + "]"); break;
                case Toggle t: parts.Add("[toggle " + (t.isOn ? "on" : "off") + off + "]"); break;
                case InputField f:
                    var shown = f.inputType == InputField.InputType.Password ? new string('*', f.text.Length) : f.text;
                    parts.Add("[input " + Quote(shown) + off + "]");
                    break;
                case Dropdown d:
                    var caption = d.value < d.options.Count ? " " + Quote(d.options[d.value].text) : "";
                    parts.Add("[dropdown " + d.value + caption + off + "]");
                    break;
                case Slider sl: parts.Add("[slider " + sl.value.ToString("0.##") + off + "]"); break;
                case Scrollbar sb: parts.Add("[scrollbar " + sb.value.ToString("0.##") + " size " + sb.size.ToString("0.##") + off + "]"); break;
                case ScrollRect sr when sr.enabled: parts.Add("[scroll]"); break;
                // A door's animator (DragRotator3D) when it plays its opening.
                case Animator an when an.GetBool("open"): parts.Add("[open]"); break;
                // A 3D mesh as the user sees it: where it stands, its turn about y and its size (x < 0: mirrored).
                case MeshRenderer _:
                    var t3 = go.transform;
                    parts.Add($"[mesh at {V(t3.position)} turn {t3.eulerAngles.y:0} size {V(t3.lossyScale)}]");
                    // Its paint: the colour of its texture and how often it repeats.
                    var mat = ((MeshRenderer)c).sharedMaterial;
                    if (mat != null && mat.GetTexture("_MainTex") is Texture2D tex)
                    {
                        Color32 px = tex.GetPixels()[0];
                        var scale = mat.mainTextureScale;
                        parts.Add(FormattableString.Invariant($"[painted #{px.r:X2}{px.g:X2}{px.b:X2} tiled {scale.x:0.##},{scale.y:0.##}]"));
                    }
                    break;
            }
        }
        // Where a camera, a light or a 3D object is seen: its world position and rotation.
        if (go.GetComponent<Camera>() || go.GetComponent<Light>() || go.GetComponent<Collider>())
        {
            Vector3 p = go.transform.position, r = go.transform.eulerAngles;
            parts.Add(FormattableString.Invariant($"[at {p.x:0.##},{p.y:0.##},{p.z:0.##} rot {r.x:0.#},{r.y:0.#},{r.z:0.#}]"));
        }
        if (go.GetComponent<HighlightingSystem.Highlighter>() is HighlightingSystem.Highlighter h && h.enabled) parts.Add("[highlighted]");
        return string.Join(" ", parts);
    }

    static string V(Vector3 v) => FormattableString.Invariant($"{v.x:0.00},{v.y:0.00},{v.z:0.00}");

    static string Quote(string s)
    {
        s = (s ?? "").Replace("\n", "\\n");
        return "\"" + (s.Length > 60 ? s.Substring(0, 57) + "..." : s) + "\"";
    }
}
