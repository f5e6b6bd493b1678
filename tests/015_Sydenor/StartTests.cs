using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Auth;
using Sydenor.Backend.PlatformSpecific.Windows;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Start;
using Sydenor.UI;
using Sydenor.UI.Sys.StateMachine;
using Sydenor.UI.Login;
using Sydenor.UI.Login.Onboarding;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.Start
{
    [Collection("EngineLoop")]
    public class StartTests
    {
        /// <summary>
        /// The program started as the start does, from a fresh data folder, for the frames it takes
        /// to get through the preloader: the container holds the app's services, nobody is logged
        /// in, and the first screen is the login with its onboarding on top. Over it, the login's
        /// error toast shows and a simple dialog is built, from the views the boot scene supplies.
        /// </summary>
        [Fact]
        public void AFreshStartShowsTheLoginOnboardingToALoggedOutUserWithTheAppsToastsAndDialogs()
        {
            List<GameObject> before = RootObjects();
            Player.Start(Path.Combine(Path.GetTempPath(), "sydenor-start-" + Guid.NewGuid().ToString("N")));
            try
            {
                var clock = Stopwatch.StartNew();
                while (UIController.Instance?.ScreenStack?.TopScreen is not LoginOnboardingScreenBase
                       && clock.Elapsed < TimeSpan.FromSeconds(60))
                {
                    EngineLoop.RunFrame();
                    Thread.Sleep(10);
                }

                Assert.NotNull(IoC.Get<ILoginManager>());
                Assert.IsType<UserContainer>(IoC.Get<IUserContainer>());
                Assert.NotNull(IoC.Get<IAppStateMachine>());
                Assert.Null(IoC.Get<IUserProfileManager>().GetUser());
                Assert.IsType<LoginOnboardingScreenBase>(UIController.Instance.ScreenStack.TopScreen);
                var login = Assert.IsType<LoginScreenDesktop>(UIController.Instance.ScreenStack.GetScreen(s => s is LoginScreenDesktop));

                login.ShowErrorToastMessage("LoginCheckEmailError");
                var dialog = new SimpleUitkDialog("Offline", "No connection", new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default, "Retry"));
                EngineLoop.RunFrame();

                Assert.True(Toast.IsShown(I18n.Get("LoginCheckEmailError")));
                Assert.Equal("No connection", dialog.Text);
                Assert.Equal("RETRY", dialog.Root.Q("Buttons").Q<Button>().text);
            }
            finally
            {
                // What quitting would release: the single-instance lock and the scene.
                WindowsAppSingleton.StopAsSingletonApp();
                foreach (GameObject go in RootObjects().Except(before))
                    UnityEngine.Object.DestroyImmediate(go);
            }
        }

        // The scene's root objects, read from the engine stand-in's list of live objects.
        private static List<GameObject> RootObjects()
        {
            var all = (List<GameObject>)typeof(GameObject)
                .GetField("All", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return all.Where(go => go.transform.parent == null).ToList();
        }
    }
}
