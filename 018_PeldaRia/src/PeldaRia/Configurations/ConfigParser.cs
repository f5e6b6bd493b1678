using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PeldaRia.Configurations
{
    /// <summary>
    /// Settings as "key = value" lines, gathered from strings, files and resources. Every parse adds
    /// to what is there, and a key parsed later replaces the earlier value, so the order of the
    /// parse calls sets which source wins. Keys ignore case; blank lines, lines starting with '#'
    /// or ';' and "[section]" lines are skipped. A missing key reads as null, false, or the default
    /// the caller gives.
    /// </summary>
    public class ConfigParser
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly object valuesLock = new object();

        /// <summary>
        /// A null or empty string adds nothing. sourceName tells where the text came from.
        /// </summary>
        public void ParseString(string data, string sourceName)
        {
            if (string.IsNullOrEmpty(data))
                return;

            using var reader = new StringReader(data);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed[0] == '#' || trimmed[0] == ';' || trimmed[0] == '[')
                    continue;

                var separator = trimmed.IndexOf('=');
                if (separator <= 0)
                    continue;

                var key = trimmed.Substring(0, separator).Trim();
                var value = trimmed.Substring(separator + 1).Trim();
                lock (valuesLock)
                {
                    values[key] = value;
                }
            }
        }

        /// <summary>
        /// A file that does not exist adds nothing.
        /// </summary>
        public void ParseFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return;

            ParseString(File.ReadAllText(path), path);
        }

        /// <summary>
        /// Parses the text resource of that name. A missing resource adds nothing when optional is
        /// set, and throws otherwise.
        /// </summary>
        /// <exception cref="FileNotFoundException">thrown when a resource that is not optional is missing</exception>
        public void ParseResourceFile(string resourceName, string sourceName, bool optional)
        {
            var asset = Resources.Load<TextAsset>(resourceName);
            if (asset == null)
            {
                if (optional)
                    return;
                throw new FileNotFoundException($"Settings resource '{resourceName}' ({sourceName}) not found", resourceName);
            }

            ParseString(asset.text, sourceName);
        }

        public string GetValue(string key)
        {
            lock (valuesLock)
            {
                return values.TryGetValue(key, out var value) ? value : null;
            }
        }

        /// <summary>
        /// "true" (any case) and "1" are true; anything else, or a missing key, is false.
        /// </summary>
        public bool GetBoolValue(string key)
        {
            var value = GetValue(key);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public int GetIntValue(string key, int defaultValue = 0)
        {
            return int.TryParse(GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public double GetDoubleValue(string key, double defaultValue)
        {
            return double.TryParse(GetValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        /// <summary>
        /// The member of that name, ignoring case; null when the key is missing or names no member.
        /// </summary>
        public T? GetEnum<T>(string key) where T : struct, Enum
        {
            var value = GetValue(key);
            if (string.IsNullOrEmpty(value) || !Enum.TryParse(value, true, out T result) || !Enum.IsDefined(typeof(T), result))
                return null;
            return result;
        }

        /// <summary>
        /// Read in the invariant culture, e.g. "2024-03-01" or "2024-03-01T10:00:00"; null when the
        /// key is missing or is no date.
        /// </summary>
        public DateTime? GetDateTimeValue(string key)
        {
            return DateTime.TryParse(GetValue(key), CultureInfo.InvariantCulture, DateTimeStyles.None, out var result) ? result : (DateTime?)null;
        }

        public void Clear()
        {
            lock (valuesLock)
            {
                values.Clear();
            }
        }
    }
}
