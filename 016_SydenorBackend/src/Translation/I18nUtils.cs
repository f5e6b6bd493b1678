/*
 * Translation helpers: the system language as a two-letter code, string extension shortcuts to
 * I18n.Get, and the log sink for translation errors.
 */
namespace Sydenor.Backend.Translation {
    using System;
    using System.Globalization;
    using System.Linq;
    using Sydenor.Backend.Settings;
    using global::PeldaRia.Logging;
    using NLog;
    using UnityEngine;

    public static class I18nUtils  {
        public static string GetSystemLanguageIso() {
            var systemLang = AppConfig.SystemLang;
            // AppConfig.SystemLang overrides the OS language. Otherwise the Unity enum name is
            // matched against culture English names, so German gives "de", and a name with no
            // matching culture gives null.
            return systemLang ?? GetLanguageIso(Application.systemLanguage);
        }

        private static string GetLanguageIso(SystemLanguage language) { 
            var name = Enum.GetName(language.GetType(), language);
            var culture = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(x => x.EnglishName == name);
            return culture?.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// The translation of a key, as I18n.Get; with a count the plural form that fits it.
        /// </summary>
        public static string Get(this string key, params object[] args) => I18n.Get(key, args);

        public static string Get(this string key, long count, params object[] args) => I18n.Get(key, count, args);

        public static void Init() {
            var log = SydenorLogger.GetLogger(typeof(I18n));
            LogError = s => log.Error(s);
        }

        /// <summary>
        /// Writes to Unity's console until Init points it at the NLog logger.
        /// </summary>
        public static Action<string> LogError = Debug.LogError;
    }
}
