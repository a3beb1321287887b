// Part of the AssetBundle stand-in: reads the plain asset format documented at the top of
// AssetBundle.cs and builds its assets (template GameObjects outside every scene with their
// placeholders, blank textures and materials, the manifest). Resources.Load reads the same format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityStub
{
    /// <summary>
    /// Parses indentation-nested text into a tree of Line records, checking every entry and
    /// throwing FormatException at the first line that breaks the format. Each asset is built on
    /// first request and kept in the built map until DestroyBuilt destroys them all. Each prefab is
    /// built in stages: its objects and components come first, with every other attribute line
    /// queued. The root is recorded as built before the queued lines are applied, so a value naming
    /// the prefab itself resolves to that root. Fill then gives placeholders to null serialized
    /// fields, and scene roots go through the same prefab building.
    /// </summary>
    internal sealed class PlainAssets
    {
        sealed class Line
        {
            public int Number, Indent;
            public string Key, Rest;
            public string[] Args;
            public readonly List<Line> Children = new List<Line>();
            public string Name => Key == "manifest" ? "AssetBundleManifest" : Args[0];
        }

        const int PlaceholderLevels = 3;
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static bool referencesLoaded;

        readonly List<Line> assets = new List<Line>();
        readonly List<Line> scenes = new List<Line>();
        readonly Dictionary<Line, Object> built = new Dictionary<Line, Object>();
        // Members an `empty` line keeps null (component, member name).
        static readonly HashSet<(Component, string)> leftEmpty = new HashSet<(Component, string)>();

        public string BundleName { get; private set; }
        public IEnumerable<string> SceneNames => scenes.Select(s => s.Args[0]);

        // Throws FormatException, naming the line, for anything that is not in the format.
        public static PlainAssets Parse(string text)
        {
            var top = new Line { Indent = -1 };
            var open = new Stack<Line>();
            open.Push(top);
            var rows = text.TrimStart('\uFEFF').Split('\n');
            for (int i = 0; i < rows.Length; i++)
            {
                string row = rows[i].TrimEnd('\r', ' ', '\t');
                string body = row.TrimStart();
                if (body.Length == 0 || body[0] == '#') continue;
                int indent = row.Substring(0, row.Length - body.Length).Replace("\t", "    ").Length;
                int space = body.IndexOf(' ');
                var line = new Line
                {
                    Number = i + 1,
                    Indent = indent,
                    Key = space < 0 ? body : body.Substring(0, space),
                    Rest = space < 0 ? "" : body.Substring(space + 1).Trim(),
                };
                line.Args = line.Rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                while (open.Peek().Indent >= indent) open.Pop();
                open.Peek().Children.Add(line);
                open.Push(line);
            }
            var result = new PlainAssets();
            foreach (var entry in top.Children)
            {
                switch (entry.Key)
                {
                    case "bundle":
                        Check(entry, entry.Args.Length == 1 && result.BundleName == null && result.assets.Count + result.scenes.Count == 0, "bundle NAME");
                        result.BundleName = entry.Args[0];
                        break;
                    case "prefab": CheckObject(entry); result.assets.Add(entry); break;
                    case "scene":
                        Check(entry, entry.Args.Length == 1, "scene NAME");
                        foreach (var root in entry.Children) { Check(root, root.Key == "child", "child NAME [TYPE ...]"); CheckObject(root); }
                        result.scenes.Add(entry);
                        break;
                    case "texture":
                    case "material":
                    case "mesh":
                        Check(entry, entry.Args.Length == 1 && entry.Children.Count == 0, entry.Key + " NAME");
                        result.assets.Add(entry);
                        break;
                    case "manifest":
                        foreach (var d in entry.Children) Check(d, d.Key == "depends" && d.Args.Length >= 1, "depends BUNDLE [DEPENDENCY ...]");
                        result.assets.Add(entry);
                        break;
                    default: Check(entry, false, "bundle, prefab, scene, texture, material, mesh or manifest"); break;
                }
            }
            if (result.assets.Count + result.scenes.Count == 0) throw new FormatException("no assets");
            return result;
        }

        static void CheckObject(Line obj)
        {
            Check(obj, obj.Args.Length >= 1, obj.Key + " NAME [TYPE ...]");
            foreach (var l in obj.Children)
            {
                switch (l.Key)
                {
                    case "child": CheckObject(l); break;
                    case "inactive": Check(l, l.Args.Length == 0 && l.Children.Count == 0, "inactive"); break;
                    case "text": Check(l, l.Children.Count == 0, "text STRING"); break;
                    case "tag": Check(l, l.Args.Length == 1 && l.Children.Count == 0, "tag NAME"); break;
                    case "option": Check(l, l.Children.Count == 0, "option STRING"); break;
                    case "empty": Check(l, l.Args.Length == 1 && l.Args[0].Contains('.') && l.Children.Count == 0, "empty TYPE.MEMBER"); break;
                    case "field": Check(l, l.Args.Length == 2 && l.Args[0].Contains('.') && l.Children.Count == 0, "field TYPE.MEMBER VALUE"); break;
                    case "click": Check(l, l.Args.Length == 1 && l.Args[0].Contains('.') && l.Children.Count == 0, "click TYPE.METHOD"); break;
                    case "layer": Check(l, l.Args.Length == 1 && LayerMask.NameToLayer(l.Args[0]) >= 0, "layer NAME"); break;
                    case "rect":
                        Check(l, l.Args.Length == 8 && l.Args.All(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out _)), "rect MINX MINY MAXX MAXY X Y W H");
                        break;
                    case "position":
                    case "scale":
                        Check(l, l.Args.Length == 3 && l.Args.All(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out _)), l.Key + " X Y Z");
                        break;
                    default: Check(l, false, "child, inactive, text, option, tag, layer, field, empty, click, rect, position or scale"); break;
                }
            }
        }

        static void Check(Line l, bool ok, string expected)
        {
            if (ok) return;
            string seen = new string((l.Key + " " + l.Rest).Select(c => c < ' ' ? '?' : c).Take(40).ToArray());
            throw new FormatException("line " + l.Number + ": '" + seen + "', expected " + expected);
        }

        // The first asset named `name` (case aside) that is, or whose root has, a `type`.
        public Object Find(string name, Type type)
        {
            foreach (var entry in assets)
            {
                if (!string.Equals(entry.Name, name, StringComparison.OrdinalIgnoreCase)) continue;
                var obj = Get(entry);
                if (type.IsInstanceOfType(obj)) return obj;
                if (obj is GameObject go && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) is Component c) return c;
            }
            return null;
        }

        public Object[] All() => assets.Select(Get).ToArray();
        public Object First() => assets.Count > 0 ? Get(assets[0]) : null;

        public IEnumerable<GameObject> SceneRoots(string scene)
            => scenes.First(s => s.Args[0] == scene).Children.Select(Get).Cast<GameObject>();

        public void DestroyBuilt()
        {
            foreach (var obj in built.Values) Object.DestroyImmediate(obj);
            built.Clear();
        }

        Object Get(Line entry)
        {
            if (built.TryGetValue(entry, out var obj)) return obj;
            switch (entry.Key)
            {
                // Every texture entry becomes a blank 2×2 Texture2D, unlike a Unity bundle, whose
                // textures keep their stored size and pixels.
                case "texture": obj = new Texture2D(2, 2); break;
                // A material here always gets the Standard shader with default values, whereas a
                // Unity bundle keeps each material's own shader and properties.
                case "material": obj = new Material(Shader.Find("Standard")); break;
                // Every mesh entry yields the mesh that GameObject.CubeMesh returns, whatever the
                // asset is named, unlike a Unity bundle, which stores each mesh's own geometry.
                case "mesh": obj = GameObject.CubeMesh(); break;
                case "manifest": return built[entry] = new AssetBundleManifest(entry.Children.ToDictionary(d => d.Args[0], d => d.Args.Skip(1).ToArray()));
                default: return BuildPrefab(entry);
            }
            obj.name = entry.Args[0];
            return built[entry] = obj;
        }

        // The root stays inactive while it is built, so nothing on it wakes up; it is a template.
        GameObject BuildPrefab(Line entry)
        {
            var wiring = new List<(Line, GameObject)>();
            var root = BuildObject(entry, null, wiring);
            built[entry] = root;
            foreach (var (line, go) in wiring) Apply(line, go, root);
            Fill(root, 0);
            root.activeSelfField = !entry.Children.Any(c => c.Key == "inactive");
            return root;
        }

        static GameObject BuildObject(Line line, Transform parent, List<(Line, GameObject)> wiring)
        {
            var go = NewObject(line.Args[0], parent);
            foreach (var typeName in line.Args.Skip(1))
            {
                var type = FindType(typeName);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                    Debug.LogWarning("The referenced script (" + typeName + ") on '" + go.name + "' is missing!");
                else go.AddComponent(type);
            }
            foreach (var l in line.Children)
            {
                if (l.Key == "child") BuildObject(l, go.transform, wiring);
                else if (l.Key == "inactive") { if (parent != null) go.activeSelfField = false; }
                else wiring.Add((l, go));
            }
            return go;
        }

        static GameObject NewObject(string name, Transform parent)
        {
            var go = new GameObject(name, false);
            if (parent == null) { go.activeSelfField = false; return go; }
            if (parent is RectTransform) go.UseRectTransform();
            go.transform.AttachTo(parent);
            return go;
        }

        void Apply(Line line, GameObject go, GameObject root)
        {
            string where = " (line " + line.Number + ")";
            if (line.Key == "text")
            {
                foreach (var c in go.components)
                {
                    var p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
                    if (p == null || p.PropertyType != typeof(string) || !p.CanWrite) continue;
                    p.SetValue(c, line.Rest.Replace("\\n", "\n"));
                    return;
                }
                Debug.LogWarning("No component with a text on '" + go.name + "'" + where);
                return;
            }
            if (line.Key == "option")
            {
                if (go.GetComponent<UnityEngine.UI.Dropdown>() is UnityEngine.UI.Dropdown dropdown) dropdown.options.Add(new UnityEngine.UI.Dropdown.OptionData(line.Rest));
                else Debug.LogWarning("No Dropdown on '" + go.name + "'" + where);
                return;
            }
            if (line.Key == "empty")
            {
                var kept = go.GetComponent(FindType(line.Args[0].Substring(0, line.Args[0].LastIndexOf('.'))) ?? typeof(Transform));
                if (kept != null) leftEmpty.Add((kept, line.Args[0].Substring(line.Args[0].LastIndexOf('.') + 1)));
                return;
            }
            if (line.Key == "tag") { go.tag = line.Args[0]; return; }
            if (line.Key == "layer") { go.layer = LayerMask.NameToLayer(line.Args[0]); return; }
            if (line.Key == "rect")
            {
                var n = line.Args.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                if (!(go.transform is RectTransform rt)) { Debug.LogWarning("No RectTransform on '" + go.name + "'" + where); return; }
                rt.anchorMin = new Vector2(n[0], n[1]);
                rt.anchorMax = new Vector2(n[2], n[3]);
                rt.anchoredPosition = new Vector2(n[4], n[5]);
                rt.sizeDelta = new Vector2(n[6], n[7]);
                return;
            }
            if (line.Key == "position" || line.Key == "scale")
            {
                var v = line.Args.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                if (line.Key == "position") go.transform.localPosition = new Vector3(v[0], v[1], v[2]);
                else go.transform.localScale = new Vector3(v[0], v[1], v[2]);
                return;
            }
            int dot = line.Args[0].LastIndexOf('.');
            var type = FindType(line.Args[0].Substring(0, dot));
            string member = line.Args[0].Substring(dot + 1), holder = null;
            // TYPE.FIELD.MEMBER: a member of the [Serializable] object that the component's FIELD holds.
            int outer = type == null ? line.Args[0].LastIndexOf('.', dot - 1) : -1;
            if (outer > 0 && (type = FindType(line.Args[0].Substring(0, outer))) != null) holder = line.Args[0].Substring(outer + 1, dot - outer - 1);
            if (type == null) { Debug.LogWarning("Unknown type " + line.Args[0].Substring(0, dot) + where); return; }
            if (line.Key == "click")
            {
                Component target = null;
                for (var t = go.transform; t != null && target == null; t = t.parent) target = t.gameObject.GetComponent(type);
                var onClick = go.components.Select(c => Member(c, "onClick")).FirstOrDefault(e => e is UnityEventBase) as UnityEventBase;
                if (target == null || onClick == null || !type.GetMethods().Any(m => m.Name == member))
                    Debug.LogWarning("Can't wire click of '" + go.name + "' to " + line.Args[0] + where);
                else onClick.AddPersistentListener(target, member);
                return;
            }
            var owner = go.GetComponent(type);
            object comp = owner;
            var held = owner == null || holder == null ? null : FieldOf(owner.GetType(), holder);
            if (held != null) { comp = held.GetValue(owner) ?? Activator.CreateInstance(held.FieldType); held.SetValue(owner, comp); }
            var field = comp == null ? null : FieldOf(comp.GetType(), member);
            var prop = comp == null || field != null ? null : comp.GetType().GetProperty(member, Members);
            var memberType = field?.FieldType ?? (prop != null && prop.CanWrite ? prop.PropertyType : null);
            if (memberType == null) { Debug.LogWarning("No member " + line.Args[0] + " on '" + go.name + "'" + where); return; }
            if (memberType == typeof(Vector3) || memberType.IsPrimitive || memberType.IsEnum)
            {
                var n = line.Args[1].Split(',');
                object literal;
                try
                {
                    literal = memberType == typeof(Vector3)
                        ? new Vector3(float.Parse(n[0], CultureInfo.InvariantCulture), float.Parse(n[1], CultureInfo.InvariantCulture), float.Parse(n[2], CultureInfo.InvariantCulture))
                        : memberType.IsEnum ? Enum.Parse(memberType, line.Args[1]) : System.Convert.ChangeType(line.Args[1], memberType, CultureInfo.InvariantCulture);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Debug.LogWarning("Bad value " + line.Args[1] + " for " + line.Args[0] + where);
                    return;
                }
                if (field != null) field.SetValue(comp, literal);
                else prop.SetValue(comp, literal);
                return;
            }
            Object value = Find(line.Args[1], typeof(Object)) ?? root.transform.Find(line.Args[1])?.gameObject;
            var elem = ElementType(memberType);
            var converted = Convert(value, elem ?? memberType);
            if (converted == null) { Debug.LogWarning("No asset or object " + line.Args[1] + " for " + line.Args[0] + where); return; }
            object result = converted;
            if (elem != null)
            {
                var items = new ArrayList();
                if ((field != null ? field.GetValue(comp) : prop.GetValue(comp)) is IEnumerable old) foreach (var o in old) items.Add(o);
                items.Add(converted);
                result = Collection(memberType, elem, items);
            }
            if (field != null) field.SetValue(comp, result);
            else prop.SetValue(comp, result);
        }

        static object Member(Component c, string name)
        {
            var p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            return p != null ? p.GetValue(c) : c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public)?.GetValue(c);
        }

        static FieldInfo FieldOf(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static Object Convert(Object value, Type type)
        {
            if (value is GameObject go && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(value) ? value : null;
        }

        // The element type of a List<T> or T[], else null.
        static Type ElementType(Type t)
            => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object Collection(Type type, Type elem, ArrayList items)
        {
            if (type.IsArray) return items.ToArray(elem);
            var list = (IList)Activator.CreateInstance(type);
            foreach (var o in items) list.Add(o);
            return list;
        }

        // Gives every null serialized field of the app's components what the editor would have left
        // there (see AssetBundle.cs), then does the same below.
        static void Fill(GameObject go, int level)
        {
            var written = go.transform.children.Select(t => t.gameObject).ToArray();
            var made = new List<GameObject>();
            foreach (var c in go.components.ToArray())
            {
                foreach (var f in SerializedFields(c.GetType()))
                {
                    if (f.GetValue(c) != null || leftEmpty.Contains((c, f.Name))) continue;
                    var ft = f.FieldType;
                    var elem = ElementType(ft);
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (elem != null)
                    {
                        if (!elem.IsGenericType && !typeof(Delegate).IsAssignableFrom(elem)) f.SetValue(c, Collection(ft, elem, new ArrayList()));
                    }
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        var child = go.transform.children.FirstOrDefault(t => t.name == f.Name)?.gameObject;
                        if (child == null)
                        {
                            if (level >= PlaceholderLevels || ft != typeof(GameObject) && !Concrete(ft)) continue;
                            child = NewObject(f.Name, go.transform);
                            made.Add(child);
                        }
                        f.SetValue(c, ft == typeof(GameObject) ? child
                            : child.GetComponent(ft) ?? (Concrete(ft) ? child.AddComponent(ft) : null));
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, BlankAsset(ft, f.Name));
                    else if (ft.IsClass && ft.GetCustomAttribute<SerializableAttribute>() != null && !ft.IsAbstract
                        && !ft.IsGenericType && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
            foreach (var child in written) Fill(child, level);
            foreach (var child in made) Fill(child, level + 1);
        }

        static bool Concrete(Type t)
            => !t.IsAbstract && !t.IsInterface && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour);

        // Serialized fields declared by the app's own types (the stand-ins' components set themselves up).
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.Name.Contains('<') || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<HideInInspector>() == null) yield return f;
                }
        }

        static Object BlankAsset(Type type, string name)
        {
            Object asset = type == typeof(Material) ? new Material(Shader.Find("Standard"))
                : type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(2, 2)
                : type == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f))
                : null;
            if (asset != null) asset.name = name;
            return asset;
        }

        // A type by its full name, from any loaded assembly (or, failing that, one they reference).
        internal static Type FindType(string fullName)
        {
            if (types.TryGetValue(fullName, out var found)) return found;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                if (pass == 1)
                {
                    if (referencesLoaded) break;
                    referencesLoaded = true;
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().ToArray())
                        foreach (var r in asm.GetReferencedAssemblies())
                            try { Assembly.Load(r); } catch (Exception) { }
                }
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    if ((found = asm.GetType(fullName, false)) != null) break;
            }
            if (found != null) types[fullName] = found;
            return found;
        }
    }
}
