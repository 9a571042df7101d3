// Stand-in of the Unity engine: input set by the host, the application, the screen, preferences in
// a file, and JSON of public and [SerializeField] fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => button == 0 && Host.button;
        public static bool GetMouseButtonDown(int button) => button == 0 && Host.buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Host.buttonUp;
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static string persistentDataPath => Host.Folder;
        public static void Quit() { Host.Log("quit"); Host.QuitRequested = true; }
        public static void OpenURL(string url) => Host.Log("open URL: " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        public static int width => 1024;
        public static int height => 768;
        public static bool fullScreen;
        /// <summary>
        /// Width and height stay 1024 by 768 whatever is asked, whereas in Unity they follow the
        /// new resolution.
        /// </summary>
        public static void SetResolution(int w, int h, bool full)
        {
            fullScreen = full;
            Host.Log($"resolution: {w} x {h} {(full ? "fullscreen" : "windowed")}");
        }
    }

    // Kept in a file in the data folder: Save writes it, the next launch reads it.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only integers are kept, whereas Unity's PlayerPrefs also stores floats and strings.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static string FilePath => Path.Combine(Host.Folder, "playerprefs.txt");

        internal static void Load()
        {
            ints.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] kv = line.Split('=');
                if (kv.Length == 2 && int.TryParse(kv[1], out int v)) ints[kv[0]] = v;
            }
        }
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
        /// <summary>
        /// Nothing reaches the file unless Save is called, whereas Unity also writes preferences
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(FilePath, ints.Select(kv => kv.Key + "=" + kv.Value));
    }

    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))));

        public static string ToJson(object obj)
            => JsonSerializer.Serialize(Fields(obj.GetType()).ToDictionary(f => f.Name, f => f.GetValue(obj)));

        // Empty text gives null; text that is not JSON throws, as in the engine.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default;
            using JsonDocument doc = JsonDocument.Parse(json);
            object result = Activator.CreateInstance(typeof(T), true);
            foreach (FieldInfo f in Fields(typeof(T)))
                if (doc.RootElement.TryGetProperty(f.Name, out JsonElement e))
                    f.SetValue(result, e.Deserialize(f.FieldType));
            return (T)result;
        }
    }
}
