// Stand-in for Unity (UnityEngine): PlayerPrefs, kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Entry
        {
            public string Kind { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, Entry> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, Entry>();
                try
                {
                    if (File.Exists(FilePath))
                        prefs = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath)) ?? prefs;
                }
                catch (Exception ex) when (ex is IOException || ex is JsonException)
                {
                    Debug.LogWarning("PlayerPrefs could not be read: " + ex.Message);
                }
                return prefs;
            }
        }

        private static void Set(string key, string kind, string value)
        {
            Prefs[key] = new Entry { Kind = kind, Value = value };
            Save();
        }

        private static string Get(string key, string kind)
            => Prefs.TryGetValue(key, out Entry e) && e.Kind == kind ? e.Value : null;

        public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value ?? "");

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue)
            => int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue)
            => float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Prefs.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save()
        {
            if (prefs == null) return;
            try { File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true })); }
            catch (IOException ex) { Debug.LogWarning("PlayerPrefs could not be saved: " + ex.Message); }
        }
    }
}
