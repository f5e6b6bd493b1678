/*
 * Builds the update screen from an inline layout and backs it with a real AppVersionManager, whose
 * saved update info names a newer CDN version, to check the update button around an installer
 * download. The HTTP side is a Fake whose AddOperation hands back a task the test completes
 * itself, so the download stays in progress until the test answers it with a 404.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Updater;
using Sydenor.Http;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Update;
using UnityEngine.UIElements;
using Xunit;
using static Sydenor.Tests.SydenorUI.Menu.SettingsTests;

namespace Sydenor.Tests.SydenorUI.Menu
{
    /// <summary>
    /// The update screen over the app's version manager with a newer CDN version saved.
    /// </summary>
    [Collection("EngineLoop")]
    public class AppUpdateTests : IDisposable
    {
        // The screen's elements; it ships no view of its own.
        private readonly UIRig rig = new UIRig((typeof(AppUpdateScreen),
            "<ui:UXML xmlns:ui=\"UnityEngine.UIElements\" xmlns:el=\"Sydenor.UI.UIToolkit.Common.Elements\">" +
            "<ui:VisualElement name=\"ScreenBackground\"/><ui:Button name=\"CloseButton\"/>" +
            "<ui:VisualElement name=\"MenuHeader\"><ui:Label name=\"Subtitle\"/></ui:VisualElement>" +
            "<ui:ScrollView name=\"ContentScrollView\"><ui:VisualElement name=\"ContentContainer\"><ui:Label name=\"Description\"/></ui:VisualElement></ui:ScrollView>" +
            "<ui:Button name=\"UpdateButton\"><el:CircleProgressElement/></ui:Button></ui:UXML>"));

        /// <summary>
        /// xUnit creates a new instance of this class for each test and disposes it afterwards, so
        /// the rig built by the field initializer serves exactly one test.
        /// </summary>
        public void Dispose() => rig.Dispose();

        [Fact]
        public void TheUpdateButtonIsSoftDisabledWhileTheInstallerDownloads()
        {
            // The installer goes to the data folder, here a fresh one.
            AppConfig.LoadForTests("DataDir = " + Directory.CreateTempSubdirectory("sydenor-update-").FullName);
            // The dao reads this info back as JSON through the fake storage's LoadString, so the
            // manager sees LatestVersion 999.0.0 against a MinimalVersion of 0.0.1.
            var info = new VersionUpdateInfo
            {
                LatestVersion = "999.0.0", MinimalVersion = "0.0.1", Url = "http://127.0.0.1:9/installer.exe",
                CdnInstallation = true, ReleaseNotes = new Dictionary<string, List<string>>(), TimeStamp = DateTime.UtcNow,
            };
            // The installer request answers only when the test says, so the download runs until then.
            var answer = new TaskCompletionSource<HttpResponseMessage>();
            // Every AddOperation call returns the same pending task, so each request made through
            // it stays open until SetResult below. Other members fall back to the Fake defaults.
            var requests = Fake.Of<IHttpRequestManager>(("AddOperation", _ => answer.Task));
            var updater = new AppVersionManager(requests, null, null, new VersionUpdateInfoDao(Fake.Of<IStorageManager>(("LoadString", _ => info.ToJSON()))));
            // Registered in the rig's services under its concrete type, which is the type the
            // screen's lookup uses.
            rig.Services[typeof(AppVersionManager)] = updater;

            var screen = UitkScreensManager.Instance.InstantiateScreen<AppUpdateScreen>();
            Screens.Push(screen);
            var button = screen.RootVisualElement.Q<Button>("UpdateButton");
            // The click is only sent once the button is both soft-enabled and displayed, so it
            // lands on a live button.
            Until(() => button.IsSoftEnabled() && button.resolvedStyle.display == DisplayStyle.Flex);
            Click(button);

            // Checked while the answer task is still pending: the status has moved to
            // DownloadInProgress, and the button has gone soft-disabled in the same step.
            Assert.Equal(InstallerFileDownloadStatus.DownloadInProgress, updater.InstallerDownloadStatus);
            Assert.False(button.IsSoftEnabled());

            // A failed download makes it a retry button again.
            answer.SetResult(new HttpResponseMessage(HttpStatusCode.NotFound));
            // The 404 response has to end as Failed with the button soft-enabled again. Otherwise
            // Until gives up and fails the test.
            Until(() => updater.InstallerDownloadStatus == InstallerFileDownloadStatus.Failed && button.IsSoftEnabled());
        }
    }
}
