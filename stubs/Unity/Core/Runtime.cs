// Stand-in for UnityEngine's Time, Application, Screen, Debug, PlayerPrefs, Input and the small
// runtime settings classes, as the player on this machine answers them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static float levelLoad;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Counts from when this class's stopwatch starts at its static initialization, not from
        /// when the application launched as Unity's does.
        /// </summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time - levelLoad;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
        internal static void LevelLoaded() => levelLoad = time;
    }

    public static class Application
    {
        /// <summary>
        /// Always reports LinuxPlayer, whatever machine runs the player, unlike Unity, which
        /// reports the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string dataPath => UnityStub.Host.DataPath;
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath => UnityStub.Host.PersistentDataPath;
        public static string temporaryCachePath => persistentDataPath + "/cache";
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        public static event Action lowMemory;
        public static event Action<string, string, LogType> logMessageReceived;

        // The device stand-in grants what it is asked for.
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();
        public static bool HasUserAuthorization(UserAuthorization mode) => mode != UserAuthorization.WebCam || UnityStub.Device.CameraGranted;
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        /// <summary>
        /// Only writes a log line, while Unity hands the URL to the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        /// <summary>
        /// Only sets a flag for the host to read, while Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => UnityStub.Host.QuitRequested = true;

        internal static void RaiseLog(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
        internal static void RaiseLowMemory() => lowMemory?.Invoke();
    }

    public static class Screen
    {
        static ScreenOrientation orientationField = ScreenOrientation.Portrait;
        public static int width => IsLandscape ? UnityStub.Host.ScreenLong : UnityStub.Host.ScreenShort;
        public static int height => IsLandscape ? UnityStub.Host.ScreenShort : UnityStub.Host.ScreenLong;
        static bool IsLandscape => orientationField == ScreenOrientation.LandscapeLeft || orientationField == ScreenOrientation.LandscapeRight;
        /// <summary>
        /// Setting AutoRotation is ignored and the previous orientation stays, while in Unity it
        /// turns on automatic rotation.
        /// </summary>
        public static ScreenOrientation orientation { get => orientationField; set { if (value != ScreenOrientation.AutoRotation) orientationField = value; } }
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static readonly object gate = new object();
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                string prefix = type == LogType.Log ? "" : type + ": ";
                UnityStub.Host.Log.WriteLine(prefix + text);
                UnityStub.Host.Log.Flush();
            }
            // The stack trace passed to logMessageReceived is always empty here, while Unity
            // passes the trace of the logging call.
            Application.RaiseLog(text, "", type);
        }
    }

    // Kept in a JSON file under persistentDataPath, so a second start sees what the first saved.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each set writes the whole file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
        internal static void Reload() => values = null;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Mouse0 = 323 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // The player's pointer and keys; on a phone a touch also moves the mouse, as Unity simulates.
    public static class Input
    {
        static Vector2 pointer, lastPointer;
        static bool down, pressedThisFrame, releasedThisFrame;
        static float scroll;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here, unlike
        /// in Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (down || releasedThisFrame);
        public static bool GetMouseButtonDown(int button) => button == 0 && pressedThisFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && releasedThisFrame;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return (pointer.x - lastPointer.x) * 0.1f;
                case "Mouse Y": return (pointer.y - lastPointer.y) * 0.1f;
                case "Mouse ScrollWheel": return scroll;
                // An unknown axis name gives 0 here, while Unity throws an ArgumentException for
                // an axis that is not set up.
                default: return 0f;
            }
        }
        public static int touchCount => down || pressedThisFrame || releasedThisFrame ? 1 : 0;
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new ArgumentException("Index out of bounds.");
            var phase = pressedThisFrame ? TouchPhase.Began : releasedThisFrame ? TouchPhase.Ended
                : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { fingerId = 0, position = pointer, deltaPosition = pointer - lastPointer, phase = phase, tapCount = 1 };
        }

        // Fed by the player once a frame, before the scripts run.
        public static class Feed
        {
            public static void EndFrame()
            {
                lastPointer = pointer;
                pressedThisFrame = releasedThisFrame = false;
                scroll = 0;
                keysDown.Clear();
            }
            public static void Move(Vector2 p) => pointer = p;
            public static void Press(Vector2 p) { pointer = lastPointer = p; down = true; pressedThisFrame = true; }
            public static void Release() { down = false; releasedThisFrame = true; }
            public static void Key(KeyCode k) => keysDown.Add(k);
            public static void Scroll(float amount) => scroll = amount;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}

namespace UnityStub
{
    // What the host program (the player) decides: paths, screen size, the log.
    public static class Host
    {
        static string dataPath, persistentDataPath;
        public static TextWriter Log = Console.Out;
        public static bool QuitRequested;
        public static int ScreenShort = 1080, ScreenLong = 1920;

        public static string RepoRoot
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
                return Directory.GetCurrentDirectory();
            }
        }
        public static string DataPath { get => dataPath ?? (dataPath = Path.Combine(RepoRoot, "Assets")); set => dataPath = value; }
        public static string PersistentDataPath
        {
            get => persistentDataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "game-player-data"));
            set { persistentDataPath = value; UnityEngine.PlayerPrefs.Reload(); }
        }
    }
}
