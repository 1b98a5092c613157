// Stand-in for UnityEngine.Application (scene loads, quit, URLs, platform, data path), RuntimePlatform and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13,
        FlashPlayer = 15, MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21,
        BB10Player = 22, TizenPlayer = 23, PSP2 = 24, PS4 = 25, PSMPlayer = 26, XboxOne = 27
    }

    public static class Application
    {
        static string levelName;
        /// <summary>
        /// Settable in this stub; Unity's Application.platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName
        {
            get { return levelName ?? (Engine.scenes.Count > 0 ? Engine.scenes[0] : ""); }
            internal set { levelName = value; }
        }
        public static string persistentDataPath
        {
            get
            {
                // Unity picks a per-product folder; this stub uses GAME_DATA_PATH or a game-data
                // folder under the temp path, creating it on each read.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(int index) { Engine.RequestLoad(null, index, false, false); }
        public static void LoadLevel(string name) { Engine.RequestLoad(name, -1, false, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(null, index, false, true); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.RequestLoad(levelName, -1, false, true); }
        public static void LoadLevelAdditive(int index) { Engine.RequestLoad(null, index, true, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, -1, true, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Engine.RequestLoad(null, index, true, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.RequestLoad(levelName, -1, true, true); }

        /// <summary>
        /// Only sets Engine.quitRequested; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
        /// <summary>
        /// Only writes the URL to standard output; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

        internal static void Reset() { platform = RuntimePlatform.WindowsPlayer; loadedLevel = 0; levelName = null; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string v = Unescape(p[2]);
                        values[Unescape(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
                sb.Append(kv.Value is int ? 'i' : kv.Value is float ? 'f' : 's').Append('\t').Append(Escape(kv.Key)).Append('\t')
                  .Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            File.WriteAllText(loadedFrom, sb.ToString());
        }
        /// <summary>
        /// Every set rewrites PlayerPrefs.txt at once; Unity keeps changes in memory until Save or
        /// quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        internal static void Reset() { values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
