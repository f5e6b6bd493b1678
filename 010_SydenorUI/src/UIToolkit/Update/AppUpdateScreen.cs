/*
 * Shows an available app update with its release notes and one button that starts, follows and
 * retries the installer download. LoadViews wires the elements, fills the version subtitle and
 * changelog from AppVersionManager and sets the button for the current download status. Update
 * then polls that status every frame: it shows byte progress while downloading and otherwise
 * resets the button through UpdateStatus. Pressing the button either runs the in-app update or
 * opens the update URL, depending on the update info. Up and down navigation on the changelog
 * scrolls it by a fixed step.
 */
using System.Collections.Generic;
using System.Text;
using Sydenor.Backend.Translation;
using Caliburn.Micro;
using Sydenor.Backend.Updater;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Update
{
    public class AppUpdateScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "app-update";

        private Button closeButton;
        private Button updateButton;

        private ScrollView contentScrollView;
        private VisualElement contentContainer;

        private CircleProgressElement updateProgress;
        private Label menuSubtitle;
        private Label changelogLabel;

        private AppVersionManager updater;

        protected override void Awake()
        {
            base.Awake();
            // Every later use of updater checks it for null, so the screen still opens without one
            // but shows no version, changelog or progress.
            updater = IoC.Get<AppVersionManager>();
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close, "close");
            
            updateButton = root.AssertQ<Button>("UpdateButton");
            updateButton.Clicked(UpdateAction, "update");

            // The progress ring sits inside the update button, so it is shown over the button
            // during a download.
            updateProgress = updateButton.AssertQ<CircleProgressElement>();

            var menuHeader = root.AssertQ("MenuHeader");
            menuSubtitle = menuHeader.AssertQ<Label>("Subtitle");

            contentScrollView = root.AssertQ<ScrollView>("ContentScrollView");
            contentContainer = contentScrollView.AssertQ<VisualElement>("ContentContainer");
            changelogLabel = contentContainer.AssertQ<Label>("Description");
            
            // Move events on the changelog scroll it instead of only moving focus.
            contentContainer.RegisterCallback<NavigationMoveEvent>(ContainerScroll);
            
            SetUpdateInfo();
            // Without an updater the status falls back to None, which gives the plain update label
            // and an enabled button.
            UpdateStatus(updater?.InstallerDownloadStatus ?? InstallerFileDownloadStatus.None);
        }

        private void SetUpdateInfo()
        {
            if (updater?.UpdateInfo == null)
            {
                return;
            }
            Set(updater.GetReleaseNotesForCurrentLang(), updater.UpdateInfo.LatestVersion);
        }

        public void Set(List<string> changelog, string version)
        {
            // The version fills the placeholder in the translated subtitle format.
            menuSubtitle.text = string.Format(I18n.General.Get("updateVersion"), version);
            var sb = new StringBuilder();
            if (changelog != null)
            {
                foreach (var item in changelog)
                {
                    // Each entry becomes a bullet line followed by a blank line; Trim then drops
                    // the trailing newlines, so ["A", "B"] becomes "• A\n\n• B". A null changelog
                    // leaves the label empty.
                    sb.Append("• ").Append(item).Append("\n\n");
                }
            }
            changelogLabel.text = sb.ToString().Trim();
        }

        /// <summary>
        /// Polled every frame. While downloading, the button is soft-disabled and only the progress
        /// text and ring change. Any other state resets the button through UpdateStatus.
        /// </summary>
        protected override void Update()
        {
            if (updater == null)
            {
                return;
            }

            var status = updater.InstallerDownloadStatus;
            if (status == InstallerFileDownloadStatus.DownloadInProgress)
            {
                updateButton.SetSoftEnabled(false);
                // If the full size is not known yet, the button stays soft-disabled but the label
                // and ring keep their previous state; the guard also keeps the division below from
                // dividing by zero.
                if (updater.InstallerFullFileSize > 0)
                {
                    updateButton.text =
                        $"{Units.FormatMemory(updater.InstallerDownloadedSize)}/{Units.FormatMemory(updater.InstallerFullFileSize)}"
                            .ToUpperInvariant();
                    
                    updateProgress.SetDisplay(true);
                    // The cast makes the division fractional: 25 MB of 100 MB gives 0.25.
                    updateProgress.Value = (float)updater.InstallerDownloadedSize / updater.InstallerFullFileSize;
                }
            }
            else
            {
                // Outside a download this runs every frame, so the label is rewritten and the ring
                // hidden on each frame.
                UpdateStatus(status);
            }
        }

        private void ContainerScroll(NavigationMoveEvent evt)
        {
            switch (evt.direction)
            {
                case NavigationMoveEvent.Direction.Up:
                case NavigationMoveEvent.Direction.Down:
                    // Up scrolls 48 units back and down 48 units forward; left and right are not
                    // handled here.
                    contentScrollView.scrollOffset += new UnityEngine.Vector2(0, evt.direction == NavigationMoveEvent.Direction.Up ? -48 : 48);
                    break;
            }
        }

        private void UpdateStatus(InstallerFileDownloadStatus status)
        {
            updateButton.text = status switch
            {
                InstallerFileDownloadStatus.Downloaded => I18n.General.Get("installButton").ToUpper(),
                InstallerFileDownloadStatus.Failed => I18n.General.Get("tryAgainButton").ToUpper(),
                _ => I18n.General.Get("updateButton").ToUpper()
            };
            
            updateProgress.SetDisplay(false);
            // From Update this is never DownloadInProgress, but from LoadViews it can be, giving a
            // disabled button with the default label until the next frame's poll takes over.
            updateButton.SetSoftEnabled(status != InstallerFileDownloadStatus.DownloadInProgress);
        }

        private void UpdateAction()
        {
            if (updater?.UpdateInfo == null)
            {
                return;
            }

            // With CDN installation the update runs in the app; otherwise the update URL is opened
            // instead.
            if (updater.UpdateInfo.CdnInstallation)
            {
                updater.UpdateApp();
            }
            else
            {
                UIUtils.OpenUrl(updater.UpdateInfo.Url);
            }
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Focus starts on the update button; the close button and changelog link to each other
            // and back to it.
            navigation.Default = updateButton;
            
            updateButton.Navigation(navigation)
                .Up(closeButton)
                .Right(contentContainer);

            contentContainer.Navigation(navigation)
                .Left(updateButton)
                .Right(closeButton);

            closeButton.Navigation(navigation)
                .Down(contentContainer)
                .Left(contentContainer);
        }
    }
}
