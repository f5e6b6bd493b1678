// Stand-in for UnityEngine.PlayerPrefs (the engine): typed preferences kept in memory and written by
// Save (and at quit) to PlayerPrefs.txt in the folder given to EngineLoop.SetDataFolder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(EngineLoop.DataFolder, "PlayerPrefs.txt");

        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (gate)
                return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
                Values.Remove(key);
        }

        public static void Save()
        {
            lock (gate)
            {
                var text = new StringBuilder();
                foreach (var entry in Values)
                {
                    string kind = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
                    string value = entry.Value is string s
                        ? Convert.ToBase64String(Encoding.UTF8.GetBytes(s))
                        : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
                    text.Append(kind).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(entry.Key)))
                        .Append('\t').Append(value).Append('\n');
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                var temp = FilePath + ".tmp";
                File.WriteAllText(temp, text.ToString());
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(temp, FilePath);
            }
        }

        // Drops what is held, so the next access reads the (new) data folder's file.
        internal static void Unload()
        {
            lock (gate)
                values = null;
        }

        private static void Set(string key, object value)
        {
            lock (gate)
                Values[key] = value;
        }

        // A value stored with another type reads as the default, as in the engine.
        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
                return Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                    return values;
                foreach (var line in File.ReadAllLines(FilePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length != 3)
                        continue;
                    var key = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                    switch (parts[0])
                    {
                        case "i":
                            values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                            break;
                        case "f":
                            values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                            break;
                        default:
                            values[key] = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
                            break;
                    }
                }
                return values;
            }
        }
    }
}
