// Stand-in for Unity's PlayerPrefs: a real key-value store kept in a file whose path the setting
// GAME_PREFS_PATH gives (default game.prefs in the working folder). Save writes it.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path { get { return EngineHost.Setting("GAME_PREFS_PATH", "game.prefs"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(Path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>
        /// Not part of Unity's PlayerPrefs: dropping the cache makes the next read load the file
        /// again, so values set since the last Save are lost.
        /// </summary>
        internal static void Reload()
        {
            values = null;
        }

        public static void SetString(string key, string value) { Values[key] = "s:" + value; }
        public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            File.WriteAllText(Path, JsonSerializer.Serialize(Values));
        }
    }
}
