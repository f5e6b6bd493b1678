/*
 * One application-wide translation manager over the six application languages, with English first
 * and therefore the default, plus one bundle per resource area, each created through Add.
 */
namespace Sydenor.Backend.Translation {
    public sealed class I18n : I18nManager {
        /// <summary>
        /// Declared before the bundle properties, so static initialization creates the manager
        /// before any of them calls Instance.Add().
        /// </summary>
        public static readonly I18n Instance = new I18n(I18nLanguages.ApplicationLanguages);

        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private static I18nBundle Translations { get; } = Instance.Add();
        public static I18nBundle General { get; } = Instance.Add();
        public static I18nBundle Backend { get; } = Instance.Add();
        public static I18nBundle Dashboard { get; } = Instance.Add();
        public static I18nBundle Route { get; } = Instance.Add();
        public static I18nBundle Workout { get; } = Instance.Add();
        public static I18nBundle Settings { get; } = Instance.Add();
        public static I18nBundle Training { get; } = Instance.Add();
        public static I18nBundle Other { get; } = Instance.Add();

        private I18n(params string[] langs) : base(langs) {
        }

        /// <summary>
        /// All three static Get overloads read from the private Translations bundle, so plain keys
        /// resolve there and not in General or the other bundles.
        /// </summary>
        public static string Get(string key, params object[] args) => Translations.Get(key, args);
        
        public static string Get(string key, bool logError = true, params object[] args) => Translations.Get(key, logError, args);

        public static string Get(string key, long count, params object[] args) => Translations.Get(key, count, args);
    }
}
