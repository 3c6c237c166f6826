// Stand-in for the Unity engine: Time, Input and KeyCode, Debug (to stderr), PlayerPrefs (a file), Application, JsonUtility and small platform services.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>Game time; advanced only by FrameLoop.Step.</summary>
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    /// <summary>Keyboard state. Host-facing: QueueKeyDown/QueueKeyUp, applied at the next FrameLoop.Step.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press)> queue = new List<(KeyCode, bool)>();
        static bool resetThisFrame;

        public static void QueueKeyDown(KeyCode key) { lock (queue) queue.Add((key, true)); }
        public static void QueueKeyUp(KeyCode key) { lock (queue) queue.Add((key, false)); }

        internal static void Apply()
        {
            down.Clear(); up.Clear(); resetThisFrame = false;
            lock (queue)
            {
                foreach (var (key, press) in queue)
                    if (press) { if (held.Add(key)) down.Add(key); }
                    else if (held.Remove(key)) up.Add(key);
                queue.Clear();
            }
        }
        internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); resetThisFrame = false; lock (queue) queue.Clear(); }

        public static bool GetKeyDown(KeyCode key) => !resetThisFrame && down.Contains(key);
        public static bool GetKey(KeyCode key) => !resetThisFrame && held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !resetThisFrame && up.Contains(key);
        public static bool anyKey => !resetThisFrame && held.Count > 0;
        public static bool anyKeyDown => !resetThisFrame && down.Count > 0;
        /// <summary>
        /// In this stub, mouse buttons never read as pressed and this always gives false, unlike
        /// Unity, which reports the button's state for that frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        /// <summary>
        /// In this stub, any axis name gives 0, unlike Unity, which reads the configured axis and
        /// throws an ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => 0f;
        /// <summary>Every key reads as up for the rest of this frame.</summary>
        public static void ResetInputAxes() { down.Clear(); up.Clear(); resetThisFrame = true; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Plus = 43,
        Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, LeftBracket = 91, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14,
    }

    /// <summary>The engine log: standard error only (standard output is what the player hears).</summary>
    public static class Debug
    {
        static void Write(string kind, object message) => Console.Error.WriteLine("[" + kind + "] " + (message ?? "Null"));
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception) => Write("Exception", exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void Assert(bool condition) { if (!condition) Write("Assert", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assert", message); }
    }

    /// <summary>Kept in persistentDataPath/PlayerPrefs.txt, one "kind TAB key TAB value" line each (kind s or i; \\ \t \n \r escaped).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string loadedFrom;
        static readonly object gate = new object();

        static Dictionary<string, object> Prefs
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (prefs != null && loadedFrom == file) return prefs;
                prefs = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]), value = Unescape(parts[2]);
                        if (parts[0] == "i" && int.TryParse(value, out int n)) prefs[key] = n;
                        else if (parts[0] == "s") prefs[key] = value;
                    }
                return prefs;
            }
        }
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, prefs.Select(p => (p.Value is int ? "i" : "s") + "\t" + Escape(p.Key) + "\t" + Escape(p.Value.ToString())));
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        internal static void Forget() { lock (gate) { prefs = null; loadedFrom = null; } }

        public static string GetString(string key, string defaultValue = "") { lock (gate) return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Prefs.TryGetValue(key, out var v) && v is int n ? n : defaultValue; }
        /// <summary>
        /// Each SetString, SetInt or DeleteKey that changes something rewrites the whole file at
        /// once, unlike Unity, which keeps changes in memory until PlayerPrefs.Save or quitting;
        /// this stub has no Save for callers.
        /// </summary>
        public static void SetString(string key, string value) { lock (gate) { Prefs[key] = value ?? ""; Save(); } }
        public static void SetInt(string key, int value) { lock (gate) { Prefs[key] = value; Save(); } }
        public static void DeleteKey(string key) { lock (gate) { if (Prefs.Remove(key)) Save(); } }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }
    public enum SystemLanguage { Chinese = 6, ChineseSimplified = 40, ChineseTraditional = 41 }

    /// <summary>Host-facing: dataPath/persistentDataPath/systemLanguage are settable; openedUrls and isQuitting record OpenURL and Quit.</summary>
    public static class Application
    {
        /// <summary>
        /// In this stub, the platform is fixed as a Windows player and isMobilePlatform as false,
        /// whatever the host is.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isMobilePlatform => false;
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory() + "/data";
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory() + "/data";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static readonly List<string> openedUrls = new List<string>();
        public static bool isQuitting { get; internal set; }
        public static void OpenURL(string url) { lock (openedUrls) openedUrls.Add(url); Debug.Log("Application.OpenURL " + url); } // recorded and logged, nothing opened
        /// <summary>
        /// In this stub, Quit only sets isQuitting and the process keeps running, unlike a Unity
        /// player, which shuts down.
        /// </summary>
        public static void Quit() { isQuitting = true; }
    }

    /// <summary>Public fields (and [SerializeField] private ones) to and from JSON, like Unity; properties are left out.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFieldsOnly } },
            Converters = { new LenientString() },
        };
        // Like Unity's, a string field whose JSON value is of another kind (an object, an array) keeps its default.
        sealed class LenientString : System.Text.Json.Serialization.JsonConverter<string>
        {
            public override string Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options)
            {
                if (reader.TokenType == JsonTokenType.String) return reader.GetString();
                reader.Skip();
                return null;
            }
            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) => writer.WriteStringValue(value);
        }
        static void UnityFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (!(info.Properties[i].AttributeProvider is FieldInfo)) info.Properties.RemoveAt(i);
            foreach (var f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.IsDefined(typeof(SerializeField), true))
                {
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
        }
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        bool allSelected;
        public string text { get; set; } = "";
        public void SelectAll() => allSelected = true;
        public void Copy() { if (allSelected) GUIUtility.systemCopyBuffer = text; }
    }

    public static class Resources
    {
        /// <summary>
        /// In this stub, the body is empty and nothing is returned, unlike Unity, which starts
        /// unloading unreferenced assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
