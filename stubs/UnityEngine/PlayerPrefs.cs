// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in playerprefs.json in
// Application.persistentDataPath, written on Save and on each Set.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        // values are kept as "i:5", "f:1.5" or "s:text"
        static Dictionary<string, string> values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (_values == null || path != _path)
                {
                    _path = path;
                    _values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        static string get(string key, char type)
        {
            return values.TryGetValue(key, out string v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
        }

        static void set(string key, char type, string value)
        {
            values[key] = type + ":" + value;
            // Each Set writes the whole file at once, while Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue) { string v = get(key, 'i'); return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { set(key, 's', value ?? string.Empty); }

        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(values));
        }
    }
}
