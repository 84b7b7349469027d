// Stand-in for the Unity engine's PlayerPrefs: kept in a file beside the program, so that a later
// run finds what this one saved. Every change is written at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly string _file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static readonly Dictionary<string, string> _prefs = File.Exists(_file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file))
            : new Dictionary<string, string>();

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key)
        {
            string value;
            return _prefs.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            _prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            _prefs.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(_file, JsonSerializer.Serialize(_prefs));
        }
    }
}
