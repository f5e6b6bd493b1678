/*
 * Holds one named set of translation strings and resolves keys against it. Strings load lazily on
 * the first lookup: the default resource every time, plus the localized one when a language is
 * set. A lookup checks the localized set first, then the default. Changing the language drops both
 * sets so the next lookup reloads them. A missing key comes back as the key wrapped in exclamation
 * marks, logged unless told not to.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Caliburn.Micro;
    using global::PeldaRia.Utils;

    public class I18nBundle {
        private readonly I18nResourceReader resourceReader;

        /// <summary>
        /// False until the first lookup after construction or after a language change; GetObject
        /// uses it to trigger Load.
        /// </summary>
        private bool loaded;

        private Dictionary<string, string> resource;
        private Dictionary<string, string> fallBackResource;

        public I18nBundle(string resourceName, Storage.IStorageManager storageManager = null) {
            ResourceName = resourceName.EmptyToNull() ?? throw new ArgumentNullException(nameof(resourceName));
            loaded = false;
            resourceReader = new I18nResourceReader(resourceName, storageManager);
        }

        public string ResourceName { get; }

        public string Lang { get; private set; }

        /// <summary>
        /// A null Lang means the bundle reads only the root default resource.
        /// </summary>
        public bool IsDefaultResource => Lang == null;

        public void SetLocalization(string lang) {
            lang = lang.EmptyToNull() ?? throw new ArgumentNullException(nameof(lang));

            // For the same language the loaded strings are kept rather than reloaded.
            if (Lang == lang) {
                return;
            }

            SetLocalizationInternal(lang);
        }

        public void SetDefaultLocalization() {
            if (Lang == null) {
                return;
            }

            Lang = null;
            SetLocalizationInternal(Lang);
        }
    
        public string Get(string key, bool logError = true) {
            TryGetString(key, out var val, logError);
            return val;
        }

        /// <summary>
        /// A missing key returns the marker text without formatting, so the args are dropped.
        /// </summary>
        public string Get(string key, params object[] args) {
            if (!TryGetString(key, out var val)) {
                return val;
            }

            return string.Format(val, args);
        }

        public string Get(string key, bool logError = true, params object[] args) {
            if (!TryGetString(key, out var val, logError)) {
                return val;
            }

            return string.Format(val, args);
        }

        /// <summary>
        /// Picks the plural key from the count. For Czech, 3 first asks for key + ".few", then key
        /// + ".other", then the bare key, and last the logged "!key.few!" marker. The count becomes
        /// {0} and the caller's args move to {1} onward, so args ["a"] with count 3 format as [3,
        /// "a"].
        /// </summary>
        public string Get(string key, long count, params object[] args) {
            var category = I18nPluralRules.GetCategory(Lang, count);
            var val = GetObject(key + "." + category);
            if (val == null) {
                val = GetObject(key + "." + I18nPluralRules.Other)
                      ?? GetObject(key)
                      ?? MissingKeyValue(key + "." + category);
            }

            var indexedArgs = new object[args.Length + 1];
            indexedArgs[0] = count;
            Array.Copy(args, 0, indexedArgs, 1, args.Length);
            return string.Format(val, indexedArgs);
        }
    
        private void SetLocalizationInternal(string lang) {
            Lang = lang;

            // Reset cached resource      
            resource = fallBackResource = null;
            loaded = false;

            // A full memory fence after the reset, so these writes are not reordered past it.
            Interlocked.MemoryBarrier();
        }
    
        private string GetObject(string key) {
            if (!loaded) {
                Load();
                loaded = true;
                Interlocked.MemoryBarrier();
            }
            // A key in the localized set wins; the default set supplies only the keys the
            // localized one lacks.
            return resource?.GetValueOrDefault(key) ?? fallBackResource?.GetValueOrDefault(key);
        }

        private bool TryGetString(string key, out string value, bool logError = true) {
            value = GetObject(key);

            if (value == null) {
                value = MissingKeyValue(key, logError);
                return false;
            }

            return true;
        }

        private string MissingKeyValue(string key, bool logError = true) {
            if (logError) {
                I18nUtils.LogError($"Missing key: {key} in: {ResourceName}");
            }

            return "!" + key + "!";
        }

        private void Load() {
            // Default strings load once and stay until a language change clears them. On the
            // default language, resource is the same dictionary.
            fallBackResource ??= resourceReader.LoadDefault();
            
            resource = IsDefaultResource ? fallBackResource : resourceReader.LoadLocalized(Lang);
        }
    }
}
