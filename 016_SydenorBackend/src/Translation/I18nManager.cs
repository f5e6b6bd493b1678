/*
 * Tracks the current language across a set of translation bundles. It keeps the supported codes,
 * with the first as the default, and creates bundles through Add. SetLang pushes the chosen
 * language to each bundle created so far.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Caliburn.Micro;
    using global::PeldaRia.Utils;
    using Storage;

    public class I18nManager {
        private readonly IStorageManager storageManager;
        private readonly List<I18nBundle> bundles = new List<I18nBundle>();

        public string[] SupportedLangs { get; }

        /// <summary>
        /// Native names with the first letter upper-cased, so "es" gives "español", shown as
        /// "Español".
        /// </summary>
        public string[] SupportedLangLongs {
            get {
                var langsCount = SupportedLangs.Length;
                var result = new string[langsCount];
                for (var i = 0; i < langsCount; i++) {
                    var langLong = CultureInfo.GetCultureInfoByIetfLanguageTag(SupportedLangs[i]).NativeName;
                    langLong = langLong.Substring(0, 1).ToUpper() + langLong.Substring(1);
                    result[i] = langLong;
                }

                return result;
            }
        }

        public string DefaultLang { get; }

        public string Lang { get; private set; }

        public string LangLong {
            get {
                var langLong = CultureInfo.GetCultureInfoByIetfLanguageTag(Lang).NativeName;
                langLong = langLong.Substring(0, 1).ToUpper() + langLong.Substring(1);
                return langLong;
            }
        }

        public I18nManager(params string[] langs) {
            SupportedLangs = langs ?? throw new ArgumentNullException(nameof(langs));
            if (langs.Length == 0) {
                throw new ArgumentException("Input supported languages array can not be empty", nameof(langs));
            }
            DefaultLang = langs.Length == 0 ? null : langs[0];
            Lang = DefaultLang;
            // Resolved from Caliburn's IoC container once, here. For I18n.Instance this happens on
            // first use of the I18n type, so it gets whatever storage manager is registered at
            // that moment.
            storageManager = IoC.Get<IStorageManager>();
        }

        /// <summary>
        /// The bundle name defaults to the calling member's name. It is also the resource file name
        /// the bundle reads.
        /// </summary>
        public I18nBundle Add([CallerMemberName] string name = null) {
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException(nameof(name));
            }
            var ret = new I18nBundle(name, storageManager);
            bundles.Add(ret);
            return ret;
        }

        /// <summary>
        /// Setting the lang for application from outside.
        /// 
        /// Toggling of the lang.
        /// </summary>
        /// <param name="lang">New lang</param>
        public void SetLang(string lang) {
            // An empty or unsupported code falls back to the system language if it is supported,
            // else to the default. With English as the default, asking for "pl" picks "de" on a
            // German system and "en" on a Japanese one.
            if (lang.EmptyToNull() == null ||
                !SupportedLangs.Contains(lang))
            {
                var systemIso = I18nUtils.GetSystemLanguageIso();
                lang = SupportedLangs.Contains(systemIso) ? systemIso : DefaultLang;
            }

            Lang = lang;

            foreach (var bundle in bundles) {
                // The default language reads only root resources, so bundles get
                // SetDefaultLocalization instead of a code. Bundles added after this call stay on
                // the default until the next SetLang.
                if (Lang == DefaultLang) {
                    bundle.SetDefaultLocalization();
                } else {
                    bundle.SetLocalization(Lang);
                }
            }
        }
    }
}
