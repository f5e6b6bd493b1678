/*
 * Checks that translation bundles are read from JSON text saved in the app's storage, with default
 * strings under "I18n/<name>" and Czech strings under "I18n/cs/<name>", and that I18nManager
 * serves the active language's string for each key. Each test first calls CreateManager, which
 * writes a config pointing at a fresh temporary data directory, saves both JSON texts and sets
 * Caliburn's IoC hook to hand out that storage. Only then does it build the manager. The tests
 * switch language with SetLang and read keys through the bundle that Add returns. Dispose deletes
 * the directory afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Caliburn.Micro;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Translation;
using Xunit;

namespace Sydenor.Tests.Backend.Translation
{
    /// <summary>
    /// Translations downloaded into the app's storage, looked up through I18nManager's bundles.
    /// </summary>
    [Collection("EngineLoop")]
    public class I18nTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own GUID-named directory
        /// for Dispose to remove.
        /// </summary>
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "sydenor-i18n-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The GUID suffix keeps each test's saved bundle under a name that no other test writes.
        /// </summary>
        private readonly string bundleName = "Dashboard" + Guid.NewGuid().ToString("N");

        private I18nManager CreateManager(string systemLang)
        {
            // SystemLang is the language the last theory expects as the first fallback when the
            // asked language is unusable.
            AppConfig.LoadForTests($"DataDir = {dataDir}\nSystemLang = {systemLang}");
            var storage = new StorageManager(new DummyMetricManager());
            // The default set holds a nested object, a plain string, a "{0}" placeholder and
            // ".one"/".other" plural keys; the Czech set adds a ".few" form and has no "Bye",
            // which makes the fallback test read the default "Bye {0}".
            storage.SaveString("I18n/" + bundleName,
                "{\"Nested\":{\"Hello\":\"Hi\"},\"Hello\":\"Hello\",\"Bye\":\"Bye {0}\",\"Rides.one\":\"{0} ride\",\"Rides.other\":\"{0} rides\"}");
            storage.SaveString("I18n/cs/" + bundleName,
                "{\"Hello\":\"Ahoj\",\"Rides.one\":\"{0} jízda\",\"Rides.few\":\"{0} jízdy\",\"Rides.other\":\"{0} jízd\"}");
            // The hook is static: it returns this storage for IStorageManager and null for every
            // other type, and each call replaces the hook set by the previous call.
            IoC.GetInstance = (type, key) => type == typeof(IStorageManager) ? storage : null;
            return new I18nManager("en", "cs");
        }

        public void Dispose()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);
        }

        [Fact]
        public void ALanguageFallsBackToTheDefaultTranslationsAndMarksAMissingKey()
        {
            var manager = CreateManager("en");
            var bundle = manager.Add(bundleName);

            manager.SetLang("cs");
            Assert.Equal("Ahoj", bundle.Get("Hello"));
            Assert.Equal("Bye Anna", bundle.Get("Bye", "Anna"));
            Assert.Equal("!Nothing!", bundle.Get("Nothing", false));
            // Nested objects are dropped; the flat keys beside them still load.
            Assert.Equal("!Nested!", bundle.Get("Nested", false));

            manager.SetLang("en");
            Assert.Equal("Hello", bundle.Get("Hello"));
        }

        [Theory]
        [InlineData("cs", 1, "1 jízda")]
        [InlineData("cs", 3, "3 jízdy")]
        [InlineData("cs", 12, "12 jízd")]
        [InlineData("en", 1, "1 ride")]
        [InlineData("en", 3, "3 rides")]
        public void CountsPickTheLanguagesPluralForm(string lang, long count, string expected)
        {
            var manager = CreateManager("en");
            var bundle = manager.Add(bundleName);

            manager.SetLang(lang);

            // Worked example: in "cs", 3 picks "Rides.few" and gives "3 jízdy", while 12 picks
            // "Rides.other"; "en" has no few form, so 3 there gives "3 rides".
            Assert.Equal(expected, bundle.Get("Rides", count));
        }

        [Fact]
        public void EachOfferedLanguagesBuiltInBundlesHoldTheEnglishKeysAndPlaceholders()
        {
            // Called only for its side effects (config, saved bundles, IoC hook); the manager it
            // returns is not used.
            CreateManager("en");
            var manager = new I18nManager(I18nLanguages.ApplicationLanguages);
            var translations = manager.Add("Translations");

            foreach (var lang in I18nLanguages.ApplicationLanguages.Skip(1))
            {
                manager.SetLang(lang);

                Assert.NotEqual("Routes", translations.Get("ContentMenuViewRoutesButton"));
                foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "I18n"), "*.json"))
                {
                    var reader = new I18nResourceReader(Path.GetFileNameWithoutExtension(file));
                    var english = reader.LoadDefault();
                    var localized = reader.LoadLocalized(lang);
                    // The key collections are compared as sequences, so their order must match as
                    // well as their contents.
                    Assert.Equal(english.Keys, localized.Keys);
                    foreach (var key in english.Keys)
                        Assert.Equal(Placeholders(english[key]), Placeholders(localized[key]));
                }
            }
        }

        /// <summary>
        /// Sorting lets a translation reorder its placeholders but not add, drop or renumber them:
        /// "{1} of {0}" and "{0}, {1}" both give ["{0}", "{1}"].
        /// </summary>
        private static string[] Placeholders(string text) =>
            Regex.Matches(text, @"\{\d+\}").Select(m => m.Value).OrderBy(v => v).ToArray();

        [Theory]
        [InlineData("xx", "cs", "cs")]
        [InlineData("", "cs", "cs")]
        [InlineData("xx", "fr", "en")]
        public void AnUnsupportedLanguageFallsBackToTheSystemLanguageThenTheDefault(string asked, string system, string expected)
        {
            var manager = CreateManager(system);
            var bundle = manager.Add(bundleName);

            manager.SetLang(asked);

            // Worked example: asked "xx" with system "cs" gives "cs". With system "fr" it gives
            // "en", because "fr" is not one of the manager's two languages.
            Assert.Equal(expected, manager.Lang);
            Assert.Equal(expected == "cs" ? "Ahoj" : "Hello", bundle.Get("Hello"));
        }
    }
}
