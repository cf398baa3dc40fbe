// Stand-in for the Unity engine's static services: Time (stepped by EngineHost.Step), Application,
// Screen, PlayerPrefs (a JSON file in the data folder), Resources (text files beside the build
// output), TextAsset, JsonUtility (Newtonsoft.Json with Unity's field rules),
// Debug (stderr) and Random (seedable).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Time moves only when the host calls Advance once per frame, and Clear resets it. PlayerPrefs
    /// keeps one lazily read dictionary, which changing persistentDataPath discards and which each
    /// Set writes back. Resources reads text, and Random keeps one replaceable generator.
    /// </summary>
    public static class Time
    {
        // summed in double so long runs do not drift; waits compare with a 1e-6 s tolerance. The game
        // never scales time, so game time is real time.
        internal static double s_Time;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            s_Time += dt;
        }

        internal static void Clear()
        {
            s_Time = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        private static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-game-data");

        /// <summary>
        /// This is a fixed value here; Unity returns the identifier set for the build.
        /// </summary>
        public static string identifier { get { return "com.blockpuzzle.game"; } }

        public static string persistentDataPath
        {
            get { return s_DataPath; }
            // Unity's persistentDataPath is read-only; setting it here also drops the loaded
            // prefs, so the next read uses the new folder.
            set
            {
                s_DataPath = value;
                PlayerPrefs.Unload();
            }
        }

        /// <summary>
        /// This only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Stubs.StubLog.Add("url", url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    // Saved to <persistentDataPath>/playerprefs.json on every Set (and on Save), loaded lazily.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Unload() { s_Values = null; }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                    {
                        if (p.Value.Type == JTokenType.Integer) s_Values[p.Name] = p.Value.Value<int>();
                        else if (p.Value.Type == JTokenType.Float) s_Values[p.Name] = p.Value.Value<float>();
                        else s_Values[p.Name] = p.Value.Value<string>();
                    }
                }
                return s_Values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // The file is written at once, whereas Unity writes prefs to disk only on Save or on
            // quit.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static void Save()
        {
            if (s_Values == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        // The game loads only text: a TextAsset from <build output>/Resources/<path>.json|.txt|.bytes.
        public static T Load<T>(string path) where T : TextAsset
        {
            string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                if (File.Exists(basePath + ext))
                    return (T)new TextAsset(File.ReadAllText(basePath + ext)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    // Unity's rules: public fields and [SerializeField] private fields; no properties.
    public static class JsonUtility
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, s_Settings); }
    }

    // Log and LogWarning print only when UNITY_LOG=1; errors and exceptions always go to stderr.
    public static class Debug
    {
        private static readonly bool s_Verbose = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

        public static void Log(object message) { if (s_Verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (s_Verbose) Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        /// <summary>
        /// A seed gives a System.Random sequence, not the one Unity's generator gives for the same
        /// seed.
        /// </summary>
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        internal static void Clear() { s_Random = new System.Random(); }

        // max excluded
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        // max included
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
    }
}
