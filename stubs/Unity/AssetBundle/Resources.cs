// Stand-in for UnityEngine.Resources and TextAsset: assets read from Assets/Resources/<path>.<ext>
// under Application.dataPath. A .prefab file holds one prefab in the plain format of AssetBundle.cs
// (its first entry is the asset, named after the file; further prefabs there may serve as its field
// values); .png/.jpg is a Texture2D; .txt/.json/.bytes a TextAsset; .mat a blank Material (its content
// is not read).
// A missing asset is null, as in Unity; a loaded one is kept, so loading it again gives the same object.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] extensions = { ".prefab", ".png", ".jpg", ".txt", ".json", ".bytes", ".mat" };

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var obj) && obj) return obj;
            string stem = Path.Combine(Application.dataPath, "Resources", path);
            foreach (var ext in extensions)
            {
                if (!File.Exists(stem + ext)) continue;
                obj = Read(stem + ext, ext);
                if (obj != null) cache[path] = obj;
                return obj;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            var obj = Load(path);
            if (obj is T t) return t;
            return obj is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(Object)go.GetComponent(typeof(T)) : null;
        }

        // Nothing here is held for the engine's sake; it finishes on the next frame.
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Object Read(string file, string ext)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (ext)
            {
                case ".prefab":
                    try
                    {
                        var prefab = UnityStub.PlainAssets.Parse(File.ReadAllText(file)).First();
                        prefab.name = name;
                        return prefab;
                    }
                    catch (System.FormatException e) { Debug.LogError("Resources: " + file + ": " + e.Message); return null; }
                case ".png":
                case ".jpg":
                    var tex = new Texture2D(2, 2) { name = name };
                    return tex.LoadImage(File.ReadAllBytes(file)) ? tex : null;
                case ".mat":
                    return new Material(Shader.Find("Standard")) { name = name };
                default:
                    return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes => data;
        public string text => Encoding.UTF8.GetString(data);
    }
}
