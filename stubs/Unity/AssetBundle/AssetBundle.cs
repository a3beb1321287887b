// Stand-in for UnityEngine.AssetBundle, AssetBundleCreateRequest and AssetBundleManifest, written from
// the callers in src/. A bundle here is a small UTF-8 text file in the plain format below.
//
// One entry a line; blank lines and lines starting with '#' are skipped; deeper indentation (spaces)
// puts a line under the one above it. Type names are full .NET type names (e.g. UnityEngine.UI.Button,
// X_Login), found by reflection across the loaded assemblies.
//   bundle NAME              optional, first: the bundle's name. Two bundles with one name (or, unnamed,
//                            the same bytes) can't be loaded at once, as in Unity.
//   prefab NAME [TYPE ...]   a GameObject asset with these components on its root. Under it (and under
//                            each child), only where the code needs them:
//     child NAME [TYPE ...]  a child object, with its own lines under it
//     inactive               the object starts inactive
//     text STRING            the object's text (the first component with a string `text` property;
//                            "\n" in STRING is a line break)
//     option STRING          appends an option to the object's Dropdown
//     field TYPE.MEMBER VALUE  sets a field or property of the object's TYPE component to the asset
//                            VALUE of this bundle (its GameObject, or its component of the member's type)
//                            or, if no asset has that name, to the object at path VALUE under the
//                            prefab's root; a list member gets VALUE appended. A Vector3, number, bool
//                            or enum member takes VALUE as a literal ("X,Y,Z" for a Vector3); TYPE.FIELD.MEMBER
//                            sets a member of the [Serializable] object held in the component's FIELD
//     click TYPE.METHOD      the object's onClick (a Button) calls the public METHOD of the nearest TYPE
//                            component on the object or its parents (a persistent listener)
//     rect MINX MINY MAXX MAXY X Y W H   the RectTransform's anchorMin, anchorMax, anchoredPosition and
//                            sizeDelta ("rect 0 0 1 1 0 0 0 0" fills the parent); without it 100x100
//                            at the parent's centre
//     position X Y Z, scale X Y Z   the Transform's localPosition and localScale
//     tag NAME, layer NAME   the object's tag, and its layer by name
//     empty TYPE.MEMBER      keeps that serialized member of the object's TYPE component null, as a
//                            field left unwired in the editor (the code looks it up or sets it)
//   scene NAME               a scene that SceneManager can load while the bundle is loaded; its `child`
//                            lines are the scene's root objects, written as prefabs are
//   texture NAME, material NAME   a blank Texture2D (2x2) or Material
//   mesh NAME                a unit cube Mesh centred on the origin (for a MeshFilter's sharedMesh)
//   manifest                 the AssetBundleManifest asset ("AssetBundleManifest"), with lines
//     depends BUNDLE [DEPENDENCY ...]   a bundle and its direct dependencies (NAME.VARIANT names a variant)
// A child of an object with a RectTransform gets a RectTransform too. When a prefab is built, every null
// serialized field (public or [SerializeField], not [HideInInspector]) declared by the app's own
// component types is filled as the editor's wiring would leave it: a GameObject or component field gets
// the direct child named after the field (made blank if missing, with the component the field needs,
// up to three placeholder levels deep), a Texture2D/Sprite/Material field a blank asset, a list or array
// an empty one, a string "". A loaded prefab is a template outside every scene (no Awake, not found by
// GameObject.Find); Instantiate clones it into the scene.
//
// Example:
//   bundle ui_login.bin
//   prefab ui_login UnityEngine.RectTransform X_Login
//     child loginB UnityEngine.UI.Image UnityEngine.UI.Button
//       click X_Login.OnLogin
//       child label UnityEngine.UI.Text
//         text Log in
//     field X_Login.cellPrefab login_cell
//   prefab login_cell UnityEngine.RectTransform LoginCell
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        readonly string key;
        readonly UnityStub.PlainAssets assets;
        readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        AssetBundle(string key, UnityStub.PlainAssets assets)
        {
            this.key = key;
            this.assets = assets;
            name = assets.BundleName ?? "";
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            UnityStub.PlainAssets parsed;
            try { parsed = UnityStub.PlainAssets.Parse(Encoding.UTF8.GetString(binary ?? new byte[0])); }
            catch (FormatException e)
            {
                Debug.LogError("Failed to read data for the AssetBundle 'Memory': " + e.Message);
                return null;
            }
            string key = parsed.BundleName ?? Convert.ToHexString(SHA1.HashData(binary));
            if (loaded.ContainsKey(key))
            {
                Debug.LogError("The AssetBundle '" + (parsed.BundleName ?? "Memory") + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle(key, parsed);
            loaded[key] = bundle;
            foreach (var scene in parsed.SceneNames)
                SceneManagement.SceneManager.Builders[scene] = bundle.builders[scene] = bundle.SceneBuilder(scene);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(binary);

        public T LoadAsset<T>(string name) where T : Object => (T)assets.Find(name, typeof(T));
        public Object[] LoadAllAssets() => assets.All();

        // Unloads the bundle; with true, the assets loaded from it are destroyed as well.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (!this) return;
            loaded.Remove(key);
            foreach (var pair in builders)
                if (SceneManagement.SceneManager.Builders.TryGetValue(pair.Key, out var b) && b == pair.Value)
                    SceneManagement.SceneManager.Builders.Remove(pair.Key);
            if (unloadAllLoadedObjects) assets.DestroyBuilt();
            OnDestroyObject();
        }

        // Instantiates the scene's root objects into the scene being built.
        Action SceneBuilder(string scene) => () =>
        {
            foreach (var root in assets.SceneRoots(scene))
                Instantiate(root).name = root.name;
        };
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        byte[] data;
        AssetBundle bundle;
        internal AssetBundleCreateRequest(byte[] data) { this.data = data; }

        // Reading it before the load has finished finishes it at once, as in Unity.
        public AssetBundle assetBundle { get { Load(); return bundle; } }

        internal override bool Step()
        {
            Load();
            return true;
        }

        void Load()
        {
            if (isDone) return;
            bundle = AssetBundle.LoadFromMemory(data);
            data = null;
            Finish();
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> depends;
        internal AssetBundleManifest(Dictionary<string, string[]> depends) { this.depends = depends; name = "AssetBundleManifest"; }

        // Direct and indirect dependencies.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var found = new List<string>();
            var todo = new Stack<string>();
            todo.Push(assetBundleName);
            while (todo.Count > 0)
            {
                if (!depends.TryGetValue(todo.Pop(), out var direct)) continue;
                foreach (var d in direct)
                    if (d != assetBundleName && !found.Contains(d)) { found.Add(d); todo.Push(d); }
            }
            return found.ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant() => depends.Keys.Where(k => k.Contains('.')).ToArray();
    }
}
