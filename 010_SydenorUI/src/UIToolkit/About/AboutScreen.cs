/*
 * Builds the about screen, which shows the app version and update status and wires the links,
 * contact labels, account deactivation and app rating to their actions. Awake resolves the
 * services and forces an update check when the cached update info is too old. LoadViews looks up
 * the elements and resets the shown state, so the first RefreshUpdateState always applies. Update
 * then calls RefreshUpdateState every frame; it derives a state from the version manager and
 * changes element visibility only when that state changes. The update button either pushes an
 * in-app update screen or opens a URL, depending on the downloaded update info.
 */
using System.Linq;
using System.Threading.Tasks;
using PeldaRia.Common;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dashboard;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Update;
using Sydenor.Backend.PlatformSpecific;
using System;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Device;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.About
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    using ContentMenu = Sydenor.UI.UIToolkit.Common.Elements.Dashboard.ContentMenu;
    public class AboutScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Cached update info younger than this is reused when the screen wakes; older info makes
        /// Awake force a new check.
        /// </summary>
        private static readonly TimeSpan UpdateInfoMaxAge = TimeSpan.FromMinutes(15);

        private ContentMenu contentMenu;
        private VisualElement versionInfoUpToDate;
        private VisualElement versionInfoCheckingForUpdates;
        private Button updateButton;
        private Button rateButton;
        private AppVersionManager appVersionManager;
        private SydenorUrlProvider urlProvider;
        private string applicationVersion;
        /// <summary>
        /// Last state applied to the version indicators; null means nothing is applied yet, so the
        /// next refresh always sets visibility.
        /// </summary>
        private UpdateState? shownUpdateState;
        /// <summary>
        /// Handle to the repeating size toggle, kept so that a later AnimateRateButton call can
        /// pause it.
        /// </summary>
        private IVisualElementScheduledItem rateButtonAnimation;

        public override string AnalyticName => "about";

        /// <summary>
        /// On tvOS, including the editor running as tvOS, there is no update flow: the state stays
        /// Unknown and the update button stays hidden.
        /// </summary>
        private static bool UpdateSupported => !AppConfig.TargetPlatform.TvOsOrEditorTvOs;
        
        protected override bool ApplySafeLeftOffset => true;

        protected override void Awake()
        {
            base.Awake();
            appVersionManager = IoC.Get<AppVersionManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
            applicationVersion = IoC.Get<PlatformMethods>().GetApplicationVersionWithBuild();

            // Example: info fetched 20 minutes ago is not newer than 15 minutes, so a check is
            // forced; info from 5 minutes ago is reused as is.
            if (UpdateSupported && !appVersionManager.IsUpdateInfoNewerThan(UpdateInfoMaxAge))
            {
                appVersionManager.ForceCheckForUpdate();
            }
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            contentMenu = new ContentMenu(root.AssertQ("ContentMenu"), Close);
            
            var header = root.AssertQ("Header");
            var versionInfo = header.AssertQ("VersionInfo");
            // The version text includes the build number and is inserted into a translated
            // template.
            versionInfo.AssertQ<Label>("CurrentVersion").text = I18n.Get("AboutScreenVersion", applicationVersion);
            versionInfoUpToDate = versionInfo.AssertQ("UpToDate");
            versionInfoCheckingForUpdates = versionInfo.AssertQ("CheckingForUpdates");
            updateButton = header.AssertQ<Button>("UpdateButton");
            updateButton.Clicked(OpenUpdateScreenOrStore);
            
            var openExternalBrowserSupported = AppConfig.TargetPlatform.CanUseExternalBrowser;
            
            var leftColumn = root.AssertQ("LeftColumn");
            var webLink = leftColumn.AssertQ<Label>("Weblink");
            webLink.Clicked(() => UIUtils.OpenUrl("https://www.cycling-app.example/home"));
            // Without an external browser the link stays visible but cannot take focus, so
            // controller navigation passes over it.
            webLink.focusable = openExternalBrowserSupported;
            var thirdPartyLink = leftColumn.AssertQ<Label>("ThirdPartyLink");
            thirdPartyLink.text = "https://www.cycling-app.example/third-party-libraries";
            thirdPartyLink.Clicked(() => UIUtils.OpenUrl("https://www.cycling-app.example/third-party-libraries"));
            thirdPartyLink.focusable = openExternalBrowserSupported;

            var deactivateButton = leftColumn.AssertQ<Button>("DeactivateButton");
            deactivateButton.AsyncClicked(OpenDeactivateAccount);
            // Account deactivation is offered only on iOS and tvOS.
            deactivateButton.SetDisplay(Platform.IsIos || AppConfig.TargetPlatform.TvOsOrEditorTvOs);
            
            rateButton = leftColumn.AssertQ<Button>("RateButton");
            rateButton.Clicked(OpenRateApp);
            rateButton.SetDisplay(Platform.IsMobile);

            var contacts = root.AssertQ("RightColumn").AssertQ("Contacts");
            var webLabel = contacts.AssertQ("Web").AssertQ<Label>("Value");
            webLabel.Clicked(OpenKnowledgeBase);
            webLabel.focusable = openExternalBrowserSupported;
            var mailLabel = contacts.AssertQ("Mail").AssertQ<Label>("Value");
            mailLabel.Clicked(() => UIUtils.OpenUrl("mailto:support@cycling-app.example"));
            mailLabel.focusable = openExternalBrowserSupported;
            
            var getHelpButton = root.AssertQ<Button>("GetHelpButton");
            getHelpButton.Clicked(OpenKnowledgeBase);
            // Unlike the link labels, the help button is hidden completely when no external
            // browser is available.
            getHelpButton.SetDisplay(openExternalBrowserSupported);
            
            // Clearing the shown state makes the refresh below apply visibility to the freshly
            // loaded elements, even if the state matches what an earlier load showed.
            shownUpdateState = null;
            RefreshUpdateState();
        }

        protected override void Update()
        {
            base.Update();
            // Polled every frame because the version check finishes in the background; the refresh
            // returns early when nothing changed, so this stays cheap.
            RefreshUpdateState();
        }

        protected override void SetUpNavigation(INavigationSetup navigationToSet)
        {
            var backgroundImage = root.AssertQ("BackgroundImage");
            // Moving right from the content menu leads to the background image area.
            contentMenu.NestedNavigation(navigationToSet, right: backgroundImage);
            
            // Every focusable element inside the background image gets all four navigation
            // directions set to root.
            foreach (var focusableElement
                     in backgroundImage.Query().Where(x => x.focusable).ToList())
            {
                focusableElement.Navigation(navigationToSet)
                    .Left(root).Right(root)
                    .Up(root).Down(root)
                    ;
            }
            
            // The content menu gets the initial focus.
            navigationToSet.Default = contentMenu;
        }

        public void AnimateRateButton(bool animate)
        {
            // Pausing any earlier schedule first keeps repeated calls from stacking several
            // toggles on the button.
            rateButtonAnimation?.Pause();
            rateButton.EnableInClassList("pulsing", animate);
            if (animate)
            {
                // While animating, the "enlarged" class flips every 1300 ms, so the button
                // alternates between its two sizes once per period.
                rateButtonAnimation = rateButton.schedule.Execute(() =>
                {
                    rateButton.ToggleClass("enlarged");
                }).Every(1300);
            }
        }

        private void RefreshUpdateState()
        {
            UpdateState newState = GetUpdateState();
            // A null shown state never equals a real state, so the first call after LoadViews
            // always goes on to set visibility.
            if (newState == shownUpdateState)
            {
                return;
            }
            shownUpdateState = newState;

            // At most one of these three elements is visible; Unknown hides all of them.
            versionInfoCheckingForUpdates.SetDisplay(newState == UpdateState.Checking);
            versionInfoUpToDate.SetDisplay(newState == UpdateState.UpToDate);
            updateButton.SetDisplay(newState == UpdateState.NewVersionAvailable);
        }

        /// <summary>
        /// The order of the checks matters: a running check is reported as Checking even when older
        /// update info already exists.
        /// </summary>
        private UpdateState GetUpdateState()
        {
            if (!UpdateSupported)
            {
                return UpdateState.Unknown;
            }

            if (appVersionManager.CheckInProgress)
            {
                return UpdateState.Checking;
            }

            // With no check running and no info downloaded, there is nothing to show, so all
            // indicators stay hidden.
            if (!appVersionManager.IsUpdateInfoDownloaded)
            {
                return UpdateState.Unknown;
            }

            if (!appVersionManager.IsNewVersionAvailable)
            {
                return UpdateState.UpToDate;
            }

            return UpdateState.NewVersionAvailable;
        }

        private void OpenUpdateScreenOrStore()
        {
            var updateInfo = appVersionManager.UpdateInfo;
            
            // Guards against a click when the platform has no update flow or no update info is
            // present.
            if (!UpdateSupported || updateInfo == null)
            {
                return;
            }

            // With a CDN installation the update runs in-app through AppUpdateScreen; otherwise
            // the URL from the update info is opened.
            if (updateInfo.CdnInstallation)
            {
                Screens.Push(Screens.Create<AppUpdateScreen>());
            }
            else
            {
                UIUtils.OpenUrl(updateInfo.Url);
            }
        }
        
        private async Task OpenDeactivateAccount()
        {
            // Without an external browser, a QR dialog for the deactivation page is shown instead
            // of opening a URL.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var dialogViewModel = QRDialogViewModelFactory.CreateDeactivateAccount(urlProvider);
                var qrDialog = QRDialog.Create(dialogViewModel);
                ShowDialog(qrDialog);
                return;
            }
            
            Uri url;
            try
            {
                // First tries the authenticated account portal URL; any exception falls back to
                // the public URL of the same page.
                url = await urlProvider.GetAuthUrl(AccountPortalAuthUrl.DeactivateAccount);
            }
            catch
            {
                url = urlProvider.GetPublicUrl(AccountPortalAuthUrl.DeactivateAccount.ToPublic());
            }

            // After the await, the screen may already be destroyed; a destroyed Unity object
            // compares equal to null, and then no URL is opened.
            if (this == null)
            {
                return;
            }
            
            UIUtils.OpenUrl(url);
        }
        
        private static void OpenRateApp()
        {
            // Android opens the Google Play page; every other platform opens the App Store page.
            var url = Platform.IsAndroid
                ? "https://www.cycling-app.example/google-play"
                : "https://www.cycling-app.example/app-store";
            UIUtils.OpenUrl(url);
        }
        
        private static void OpenKnowledgeBase()
        {
            var url = "https://support.cycling-app.example";
            UIUtils.OpenUrl(url);
        }

        /// <summary>
        /// Unknown covers both platforms without an update flow and the case where no update info
        /// has been downloaded.
        /// </summary>
        private enum UpdateState
        {
            Unknown,
            Checking,
            UpToDate,
            NewVersionAvailable,
        }
    }
}
