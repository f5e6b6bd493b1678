/*
 * Opens the settings screen from the user menu with the app's BasicUserProfileManager talking over
 * HTTP to a local backend, and checks that picking Deutsch switches the app's language and posts
 * it to the profile. View, Click and Until are public and static so other test classes here reuse
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Common;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Basic;
using Sydenor.Backend.User.Settings;
using Sydenor.Tests.Http;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Settings;
using Sydenor.UI.UIToolkit.UserMenu;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Menu
{
    /// <summary>
    /// The settings screen opened from the user menu, both from their shipped views, with the app's
    /// own profile manager talking to a BFF on 127.0.0.1.
    /// </summary>
    [Collection("EngineLoop")]
    public class SettingsTests : IDisposable
    {
        private readonly Tests.Backend.Backend backend = new Tests.Backend.Backend();
        private readonly UIRig rig = new UIRig(View(typeof(UserMenuScreen)), View(typeof(DashboardSettingsScreen)));
        private readonly TaskCompletionSource<string> posted = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        public void Dispose()
        {
            // Language is app-wide state held by I18n.Instance, so it is put back to the default
            // before the next test runs.
            I18n.Instance.SetLang(I18n.Instance.DefaultLang);
            rig.Dispose();
            backend.Dispose();
        }

        /// <summary>
        /// Pairs a screen type with its UXML from Screens under the views folder, e.g.
        /// UserMenuScreen.uxml.
        /// </summary>
        public static (Type, string) View(Type screen) =>
            (screen, File.ReadAllText(Path.Combine(VisualTreeAsset.ViewsFolder, "Screens", screen.Name + ".uxml")));

        public static void Click(VisualElement element)
        {
            // Buttons react to a NavigationSubmitEvent; the pooled event is returned on disposal,
            // and three frames let the UI react.
            using (var submit = NavigationSubmitEvent.GetPooled())
                element.SendEvent(submit);
            UIRig.Frames(3);
        }

        // Runs frames (the main thread's work) until the condition holds.
        public static void Until(Func<bool> condition)
        {
            // Tries up to 500 times with 10 ms sleeps, so about five seconds plus frame time, then
            // asserts once more so a timeout fails the test.
            for (int i = 0; i < 500 && !condition(); i++)
            {
                UIRig.Frames();
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ALanguagePickedInTheSettingsIsTheAppsAndIsSavedToTheUsersProfile()
        {
            const string anna = "{\"firebaseUid\":\"fb-5\",\"userName\":\"anna\",\"email\":\"anna@example.org\",\"languageCode\":\"en\"}";
            backend.SignIn("fb-5");
            backend.Server.Handler = async context =>
            {
                using var reader = new StreamReader(context.Request.InputStream);
                var body = await reader.ReadToEndAsync();
                // A POST carries the new language in UserDetail.Language; any other request is
                // treated as reading the profile in English.
                var language = context.Request.HttpMethod == "POST" ? JsonDocument.Parse(body).RootElement.GetProperty("UserDetail").GetProperty("Language").GetString() : "en";
                // Only /users gets the profile JSON, with en swapped for the request's language: a
                // POST of de is answered with languageCode de, a GET with en; other paths get {}.
                await TestServer.Answer(context, 200, context.Request.Url.AbsolutePath == "/users" ? anna.Replace("\"en\"", $"\"{language}\"") : "{}");
                if (context.Request.HttpMethod == "POST")
                    posted.TrySetResult(body);
            };
            var caches = new BasicSydenorCacheBuilderFactory(new CancellationManager(new CancellationSourceProvider()), backend.Clock, new DummyMetricManager());
            var profiles = new BasicUserProfileManager(BffClientFactory.CreateUserClient(backend.Executor, backend.Options), backend.Clock, caches);
            // The profile is loaded before the screens open so the menu can show the email at
            // once; Until runs frames while the HTTP call completes.
            var loaded = profiles.GetUserAsync();
            Until(() => loaded.IsCompleted);
            rig.Services[typeof(IUserProfileManager)] = profiles;
            rig.Services[typeof(IUserSettingsManager)] = Fake.Of<IUserSettingsManager>(
                ("GetLocalSettings", _ => new UserSettingsDataLocal()), ("GetRemoteSettings", _ => new UserSettingsDataRemote()));
            rig.Services[typeof(AppSettingsManager)] = new AppSettingsManager(rig.Messenger);
            // No bike is paired.
            rig.Services[typeof(DeviceSetManager)] = RuntimeHelpers.GetUninitializedObject(typeof(DeviceSetManager));

            var menu = Screens.Create<UserMenuScreen>();
            Screens.Push(menu);
            UIRig.Frames(3);
            Assert.Equal("anna@example.org", menu.RootVisualElement.Q<Label>("Email").text);
            Click(menu.RootVisualElement.Q<Button>("Settings"));
            var settings = Screens.GetScreen<DashboardSettingsScreen>();
            Assert.Same(settings, rig.Stack.TopScreen);

            var language = settings.RootVisualElement.Q<Button>("LanguageButton");
            Assert.Equal("ENGLISH", language.text);
            Click(language);
            var options = settings.RootVisualElement.Q("DropdownBackground").Q("list").Children().ToList();
            Click(options.Single(o => o.Q<Label>().text == "Deutsch"));
            // The language change asks for confirmation; the yes button is found by the translated
            // yesButton text in upper case.
            Click(settings.RootVisualElement.Q("Buttons").Query<Button>().ToList().Single(b => b.text == I18n.General.Get("yesButton").ToUpper()));

            Assert.Equal("de", I18n.Instance.Lang);
            Until(() => posted.Task.IsCompleted);
            Assert.Equal("de", JsonDocument.Parse(posted.Task.Result).RootElement.GetProperty("UserDetail").GetProperty("Language").GetString());
            // The profile manager's own user picks up de from the POST's reply, which may land a
            // few frames later.
            Until(() => profiles.GetUser().LanguageCode == "de");
        }
    }
}
