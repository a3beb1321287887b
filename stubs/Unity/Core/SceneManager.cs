// Stand-in for UnityEngine.SceneManagement: scenes are built in code by the host (the player),
// which registers a builder per scene name in SceneManager.Builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal int Handle => handle;
        public string name => SceneManager.NameOf(handle);
        /// <summary>
        /// A fixed path built from the name, not the scene asset's real path as Unity gives it.
        /// </summary>
        public string path => "Assets/Scenes/" + name + ".unity";
        public bool isLoaded => SceneManager.loaded.Contains(handle);
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.all.Where(g => g && g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        // Scene name -> code that creates its objects; the player fills this (the host's part).
        public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<int> loaded = new List<int>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        internal const int DontDestroyScene = -1;
        static int nextHandle = 1;
        internal static int ActiveHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static string NameOf(int handle) => handle == DontDestroyScene ? "DontDestroyOnLoad" : names.TryGetValue(handle, out var n) ? n : "";

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static Scene GetSceneByName(string name)
        {
            foreach (var h in loaded) if (names[h] == name) return new Scene(h);
            return default(Scene);
        }

        public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!Builders.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            // The scene is built at once, before this call returns, while Unity finishes a
            // LoadScene call in the next frame.
            Build(name, mode);
        }

        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            return new LoadOperation(name, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            // The scene is torn down before the operation is returned, not over later frames as in
            // Unity.
            Unload(scene.Handle);
            var op = new AsyncOperation();
            return op;
        }

        static void Unload(int handle)
        {
            foreach (var go in new Scene(handle).GetRootGameObjects()) Object.DestroyImmediate(go);
            loaded.Remove(handle);
            if (ActiveHandle == handle) ActiveHandle = loaded.Count > 0 ? loaded[0] : 0;
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        static void Build(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var h in loaded.ToArray()) Unload(h);
            int handle = nextHandle++;
            names[handle] = name;
            loaded.Add(handle);
            int previous = ActiveHandle;
            ActiveHandle = handle;
            Debug.Log("Loading scene " + name);
            Builders[name]();
            if (mode == LoadSceneMode.Additive && previous != 0) ActiveHandle = previous;
            Time.LevelLoaded();
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        // Reaches 0.9 on its first frame and waits there until activation is allowed, as Unity's does.
        sealed class LoadOperation : AsyncOperation
        {
            readonly string name;
            readonly LoadSceneMode mode;
            public LoadOperation(string name, LoadSceneMode mode) { this.name = name; this.mode = mode; }
            internal override bool Step()
            {
                if (progress < 0.9f) { progress = 0.9f; return false; }
                if (!allowSceneActivation) return false;
                Build(name, mode);
                Finish();
                return true;
            }
        }
    }
}
