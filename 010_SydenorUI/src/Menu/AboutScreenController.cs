/*
 * Backs the About screen. It exposes the version string and update state and opens external pages
 * such as the knowledge base, support mail, store listing and account deactivation. Services are
 * resolved in Awake, before any property that uses them is read. Every update-related property is
 * gated by UpdateSupported, so on tvOS each of them reports false.
 */
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Updater;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Screens;
using PeldaRia.Common;
using PeldaRia.UI;
using System;
using UnityEngine;

namespace Sydenor.UI.Menu
{
    public class AboutScreenController : AppScreenController
    {
        public bool UpdateSupported => !Platform.IsTvOs;
        public bool UpdateCheckInProgress => UpdateSupported && updater.CheckInProgress;
        public bool UpdateDownloaded => UpdateSupported && updater.IsUpdateInfoDownloaded;
        /// <summary>
        /// Also false on tvOS, so callers cannot read false here as meaning an update is available.
        /// </summary>
        public bool IsApplicationUpToDate => UpdateSupported && !updater.IsNewVersionAvailable;
        public string Version { get; private set; }
        /// <summary>
        /// Unauthenticated form of the deactivation page, used as the fallback when the
        /// authenticated URL cannot be obtained.
        /// </summary>
        public Uri DeactivateAccountPublicUrl => urlProvider.GetPublicUrl((AccountPortalAuthUrl.DeactivateAccount).ToPublic());

        private AppVersionManager updater;
        private SydenorUrlProvider urlProvider;

        public static void OpenSydenorWeb() => UIUtils.OpenUrl("https://www.ride-app.example");

        protected override void Awake()
        {
            base.Awake();
            SetCrashHandlerScreenName("about");
            updater = IoC.Get<AppVersionManager>();
            Version = IoC.Get<PlatformMethods>().GetApplicationVersionWithBuild();
            urlProvider = IoC.Get<SydenorUrlProvider>();
        }

        /// <summary>
        /// Does nothing if the updater was never resolved.
        /// </summary>
        public void ForceCheckForUpdate() => updater?.ForceCheckForUpdate();

        public void OpenUpdateScreenOrStore()
        {
            // Returns when there is no update info, for example before any check has finished.
            if (!UpdateSupported || updater.UpdateInfo == null) return;

            // CDN-installed builds push the in-app update screen; otherwise the update's URL is
            // opened externally.
            if (updater.UpdateInfo.CdnInstallation)
            {
                Common.ScreenSystem.Screens.Push(UIRect.Create<Update.UpdateScreen>());
            }
            else
            {
                UIUtils.OpenUrl(updater.UpdateInfo.Url);
            }
        }

        public static void OpenKnowledgeBase() => UIUtils.OpenUrl("https://support.ride-app.example");

        public static void OpenSupportMail() => UIUtils.OpenUrl("mailto:support@ride-app.example");

        public static void OpenThirdPartyLibraries() => UIUtils.OpenUrl("https://www.ride-app.example/third-party-libraries");

        /// <summary>
        /// async void: any exception while fetching the authenticated URL, or while opening it, is
        /// caught and the public deactivation URL is opened instead.
        /// </summary>
        public async void OpenDeactivateAccountUrl()
        {
            try
            {
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(AccountPortalAuthUrl.DeactivateAccount));
            }
            catch
            {
                UIUtils.OpenUrl(DeactivateAccountPublicUrl);
            }
        }

        /// <summary>
        /// Android gets its store link; every other platform gets the iOS link.
        /// </summary>
        public void OpenRateUs() =>
            UIUtils.OpenUrl(Platform.IsAndroid ? "https://store.ride-app.example/android" : "https://store.ride-app.example/ios");
    }
}
