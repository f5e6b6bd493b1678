/*
 * Loads a named flat JSON string table from two places: files saved in app storage and assets
 * bundled as Unity Resources. Both use the same relative path, I18n/<lang>/<name>, or I18n/<name>
 * for the default. Storage values take precedence and bundled values fill any key storage lacks,
 * so a partial download still yields a full table.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Text.Json.Nodes;
    using PeldaRia.ThirdParty.SystemTextJson;
    using global::PeldaRia.Utils;
    using Storage;
    using Debug = UnityEngine.Debug;
    using Object = System.Object;

    public class I18nResourceReader {
        private readonly IStorageManager storeManager;
        private readonly string name;
        private const string ResourceDir = "I18n";

        public I18nResourceReader(string name, IStorageManager storeManager = null) {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.storeManager = storeManager;
        }

        /// <summary>
        /// Expects one top-level object of string values. A non-string value is logged and skipped,
        /// a value that is not a JsonNode is skipped without logging, and any parse failure is
        /// logged and returns null.
        /// </summary>
        public static Dictionary<string, string> Parse(string str, string name) {
            try {
                var ret = new Dictionary<string, string>();
                foreach (var item in JsonUtils.ToObject<Dictionary<string, Object>>(str)) {
                    if (item.Value is JsonNode node) {
                        if (node.GetValueKind() == JsonValueKind.String) {
                            ret.Add(item.Key, node.ToString());
                        } else {
                            I18nUtils.LogError($"Value cannot be object - use of nested objects forbidden: {item.Key}");
                        }
                    }
                }
                return ret;
            } catch (Exception e) {
                I18nUtils.LogError($"Failed to parse resource: {name}, error: {e.Message}");
                return null;
            }
        }

        /// <summary>
        /// Null or empty gives "I18n"; otherwise "cs" gives "I18n/cs" with the platform separator.
        /// </summary>
        public static string BuildRelativeLangPath(string lang) {
            return !string.IsNullOrEmpty(lang) ? Path.Combine(ResourceDir, lang) : ResourceDir;
        }

        public Dictionary<string, string> LoadLocalized(string lang) {
            var relativePath = Path.Combine(BuildRelativeLangPath(lang), name);
            return LoadInternal(relativePath);
        }

        public Dictionary<string, string> LoadDefault() {
            var relativePath = Path.Combine(BuildRelativeLangPath(null), name);
            return LoadInternal(relativePath);
        }

        /// <summary>
        /// Returns null only when neither source yields a table. A key present in both keeps the
        /// storage value.
        /// </summary>
        private Dictionary<string, string> LoadInternal(string relativePath) {
            var resource = LoadStorage(relativePath);
            if (resource == null) {
                return LoadResource(relativePath);
            }
            var resFallBack = LoadResource(relativePath);
            resFallBack?.Keys.Except(resource.Keys).ForEach(k => resource.Add(k, resFallBack[k]));
            return resource;
        }

        private static Dictionary<string, string> LoadResource(string relativePath) {
            var json = UnityEngine.Resources.Load<UnityEngine.TextAsset>(relativePath)?.text;
            // The path carries no extension, as Resources.Load expects; a missing asset or empty
            // text gives null.
            return !string.IsNullOrEmpty(json) ? Parse(json, relativePath) : null;
        }

        private Dictionary<string, string> LoadStorage(string relativePath) {
            if (storeManager == null) {
                return null;
            }
            string json = null;
            try {
                // A missing file or folder is ignored without logging, other read errors are
                // logged, and all three cases fall through to null.
                json = storeManager.LoadString(relativePath);
            } catch (FileNotFoundException) {
            } catch (DirectoryNotFoundException) {
            } catch (Exception e) {
                I18nUtils.LogError($"Failed to read file: {relativePath} from storage, error: {e.Message}");
            }
            return !string.IsNullOrEmpty(json) ? Parse(json, name) : null;
        }
    }
}
