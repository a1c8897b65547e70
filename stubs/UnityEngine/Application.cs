// Stand-in for Unity's UnityEngine (not Unity): Application, Screen, Resolution, PlayerPrefs, Resources, Debug, Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        internal static string persistentDataPathValue;
        /// <summary>The data folder given to Engine.Init, else "data" in the current directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, which gives a per-platform application folder, this stub falls
                // back to a data folder under the current directory and creates that folder on
                // every read.
                if (persistentDataPathValue == null) persistentDataPathValue = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(persistentDataPathValue);
                return persistentDataPathValue;
            }
        }
        /// <summary>Records the request in Engine.QuitRequested.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>Records the URL in Engine.OpenedURLs.</summary>
        public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
    }

    /// <summary>
    /// Only width and height are held, unlike Unity's Resolution, which also carries a refresh
    /// rate.
    /// </summary>
    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>A 1920x1080 display with a fixed list of common resolutions; SetResolution and fullScreen are remembered.</summary>
    public static class Screen
    {
        static readonly int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1280, 960 }, { 1366, 768 }, { 1440, 900 },
            { 1600, 900 }, { 1600, 1200 }, { 1680, 1050 }, { 1920, 1080 }, { 1920, 1200 }, { 2560, 1440 }, { 2560, 1600 }, { 3840, 2160 } };
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions
        {
            get
            {
                var r = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
                return r;
            }
        }
        static Screen() { ResetAll(); }
        internal static void ResetAll() { width = 1920; height = 1080; fullScreen = true; }
        /// <summary>
        /// The new size and fullScreen take effect at once here, whereas Unity applies a resolution
        /// switch only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    /// <summary>Key/value preferences kept in a file in persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        internal static void ResetCache() { values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[key] = v;
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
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

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>
        /// Unlike Unity, which writes preferences to disk on Save or when the application quits,
        /// each set here rewrites the whole preferences file at once.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
    }

    /// <summary>Assets by path, as registered with Engine.RegisterResource.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return Engine.Resource(path); }
    }

    /// <summary>Writes to Engine.Log.</summary>
    public static class Debug
    {
        static void Write(string prefix, object message) { Engine.Log.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }

    /// <summary>Editor drawing; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
