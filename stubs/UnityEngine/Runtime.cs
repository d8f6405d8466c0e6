// Stand-in for Unity's Application, Debug, PlayerPrefs, Screen and Input: paths the host/test sets, log lines to the
// console, preferences kept in a file under persistentDataPath (read again after Engine.Reset, as a new run of the game
// does), a fixed screen size, and input that Engine.PressKey/PressMouse queue for the next frame. No real window, device
// or clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_DataPath, s_PersistentDataPath;

        public static string dataPath
        {
            get => s_DataPath ??= Path.Combine(AppContext.BaseDirectory, "Assets");
            set => s_DataPath = value;
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static string persistentDataPath
        {
            get => s_PersistentDataPath ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "UnityStandIn")).FullName;
            set => s_PersistentDataPath = value;
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only sets a flag that the Engine reads; in a player, Unity's Quit ends the
        /// application.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always empty here, while Unity passes the captured trace.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string prefix, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(prefix + text);
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, "", message);
        public static void LogWarning(object message) => Write(LogType.Warning, "[Warning] ", message);
        public static void LogError(object message) => Write(LogType.Error, "[Error] ", message);
        internal static void LogException(Exception e) => Write(LogType.Exception, "[Exception] ", e);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> cache;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> prefs
        {
            get
            {
                if (cache != null) return cache;
                cache = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t', 3);
                        cache[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
                    }
                return cache;
            }
        }

        /// <summary>
        /// The whole file is rewritten on every Set here; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Store()
        {
            var lines = new List<string>();
            foreach (var pair in prefs)
                lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; Store(); }
        public static void SetFloat(string key, float value) { prefs[key] = value; Store(); }
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        internal static void Clear() => cache = null;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once here; Unity switches resolution when the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> pendingMouse = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>(), released = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        /// <summary>
        /// Reads the same set as GetMouseButtonDown, so it is true only in the frame a queued press
        /// lands; Unity's stays true while the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        /// <summary>
        /// Always zero here, whereas Unity reports the pointer's screen position.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;

        // A queued press is down (and held) during the next frame and released in the frame after it.
        internal static void BeginFrame()
        {
            keys.UnionWith(pendingKeys);
            mouseUp.UnionWith(released);
            mouseDown.UnionWith(pendingMouse);
            released.Clear();
            released.UnionWith(pendingMouse);
            pendingKeys.Clear();
            pendingMouse.Clear();
        }

        internal static void EndFrame()
        {
            keys.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            pendingKeys.Clear();
            pendingMouse.Clear();
            released.Clear();
        }
    }

    public enum KeyCode
    {
        Return = 13, Space = 32, K = 107, P = 112, Q = 113,
    }
}
