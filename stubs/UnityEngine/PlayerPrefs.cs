// Stand-in for Unity's PlayerPrefs (UnityEngine): typed key/value pairs kept in a file under persistentDataPath,
// written on every change so that progress outlives the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        static void Set(string key, object value)
        {
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory and
            // writes them to disk on Save or on quit.
            System.IO.File.WriteAllLines(File, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        internal static void Load()
        {
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (string[] f in System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(f => f.Length == 3))
            {
                string text = Uri.UnescapeDataString(f[2]);
                values[Uri.UnescapeDataString(f[1])] = f[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                    : f[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
            }
        }
    }
}
