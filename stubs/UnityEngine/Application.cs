// Stand-in for the Unity engine API (Application, Screen, Time, Debug, PlayerPrefs): a plain desktop player.
// Paths, platform and screen size are settable by the host; PlayerPrefs live in persistentDataPath/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string sPersistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        static string sLoadedLevelName = "";
        static int sLoadedLevel;
        static readonly List<string> sLevels = new List<string>();
        internal static LogCallback sLogCallback;

        /// <summary>Settable by the host; created on first use.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(sPersistent); return sPersistent; }
            set { sPersistent = value; }
        }
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// Settable here and LinuxPlayer until set, while Unity's platform is read-only and reports
        /// the running platform; isEditor below is always false, where Unity gives true inside the
        /// Editor.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>LAN when the host has mapped any server (WWW.HostMap), otherwise none.</summary>
        public static NetworkReachability internetReachability
        {
            get { lock (WWW.HostMap) return WWW.HostMap.Count > 0 ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static string loadedLevelName { get { return sLoadedLevelName; } }
        public static int loadedLevel { get { return sLoadedLevel; } }

        /// <summary>Loads the scene at the end of this frame (EngineLoop.SceneBuilder builds it).</summary>
        public static void LoadLevel(string name) { EngineLoop.RequestLoad(name, null); }
        /// <summary>Loads the scene over the next frame; the operation is done once the scene is built.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { mFramesLeft = 1 };
            EngineLoop.RequestLoad(name, op);
            return op;
        }

        public static void Quit() { EngineLoop.QuitCalled(); }

        public static void RegisterLogCallback(LogCallback handler) { sLogCallback = handler; }

        // Build index: the first scene is 0, every other name gets the next number on first load.
        internal static int SetLoadedLevel(string name)
        {
            int i = sLevels.IndexOf(name);
            if (i < 0) { sLevels.Add(name); i = sLevels.Count; }
            else i++;
            sLoadedLevelName = name;
            sLoadedLevel = i;
            return i;
        }

        internal static void ResetLevel()
        {
            sLevels.Clear();
            sLoadedLevelName = "";
            sLoadedLevel = 0;
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Width and height are plain settable values that follow no window, while Unity's are
        /// read-only; dpi is fixed at 160, where Unity reports the device's value.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get { return 160f; } }
        public static int sleepTimeout { get; set; }
    }

    public sealed class Time
    {
        static readonly Stopwatch sClock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }
        public static float timeSinceLevelLoad { get { return time - sLevelStart; } }
        static float sLevelStart;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded() { sLevelStart = time; }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = sLevelStart = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public sealed class Debug
    {
        /// <summary>
        /// Always true here, while Unity gives true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        /// <summary>
        /// The context object is ignored, while Unity uses it to highlight that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e)
        {
            var stack = new System.Text.StringBuilder();
            foreach (string line in e.ToString().Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_")) stack.Append(line.TrimEnd('\r')).Append('\n');
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, stack.ToString().TrimEnd());
        }
        public static void LogException(Exception e, Object context) { LogException(e); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }

        static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.Out.WriteLine(text);
            else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text + (stack != null ? "\n" + stack : ""));
            Application.LogCallback cb = Application.sLogCallback;
            if (cb != null) cb(text, stack ?? "", type);
        }
    }

    public sealed class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> i { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> f { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> s { get; set; } = new Dictionary<string, string>();
        }

        static readonly object sLock = new object();
        static Store sStore;
        static string sFile;

        static Store Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (sStore == null || file != sFile)
                {
                    sFile = file;
                    sStore = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                }
                return sStore;
            }
        }

        static void Write() { File.WriteAllText(sFile, JsonSerializer.Serialize(sStore)); }

        internal static void ClearCache() { lock (sLock) { sStore = null; sFile = null; } }

        public static bool HasKey(string key)
        {
            lock (sLock) { Store p = Prefs; return p.i.ContainsKey(key) || p.f.ContainsKey(key) || p.s.ContainsKey(key); }
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            lock (sLock) return Prefs.i.TryGetValue(key, out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            lock (sLock) return Prefs.f.TryGetValue(key, out float v) ? v : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            lock (sLock) return Prefs.s.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(p => { Remove(p, key); p.i[key] = value; }); }
        public static void SetFloat(string key, float value) { Set(p => { Remove(p, key); p.f[key] = value; }); }
        public static void SetString(string key, string value) { Set(p => { Remove(p, key); p.s[key] = value; }); }
        public static void DeleteKey(string key) { Set(p => Remove(p, key)); }
        public static void DeleteAll() { Set(p => { p.i.Clear(); p.f.Clear(); p.s.Clear(); }); }
        public static void Save() { Set(p => { }); }

        static void Remove(Store p, string key) { p.i.Remove(key); p.f.Remove(key); p.s.Remove(key); }
        /// <summary>
        /// Every change is written to the JSON file at once, so Save only rewrites it, while Unity
        /// writes PlayerPrefs to disk on Save or when the application quits.
        /// </summary>
        static void Set(Action<Store> change) { lock (sLock) { change(Prefs); Write(); } }
    }
}
