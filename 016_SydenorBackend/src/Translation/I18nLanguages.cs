/*
 * Two-letter codes of the languages the app offers. English, the first entry of
 * ApplicationLanguages, becomes I18nManager's default language.
 */
namespace Sydenor.Backend.Translation {
    public static class I18nLanguages {
        public const string Czech = "cs";
        public const string Deutsch = "de";
        public const string Spanish = "es";
        public const string English = "en";
        public const string Francais = "fr";
        public const string Italiano = "it";

        public static readonly string[] ApplicationLanguages = { English, Spanish, Czech, Deutsch, Italiano, Francais };
    }
}
