/*
 * Drives the update screen from the app version manager. Start hands the screen the release notes
 * and latest version, and Update polls the download status every frame and forwards progress.
 * UpdateAction, bound to the download button, starts the update.
 */
using PeldaRia.Utils.Clocks;
using System;
using Sydenor.Backend.Updater;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Screens;

namespace Sydenor.UI.Update
{
    public class UpdateScreenController : AppScreenController
    {
        private AppVersionManager updater;
        private UpdateScreen screen;

        /// <summary>
        /// Time of the last progress push, used to send progress at most once every 0.2 seconds.
        /// </summary>
        private TimeSpan updateProgressTimestamp;

        protected override void Awake()
        {
            base.Awake();

            updater = Caliburn.Micro.IoC.Get<AppVersionManager>();
            SetCrashHandlerScreenName("update");

            screen = GetScreen<UpdateScreen>();
        }

        protected override void Start()
        {
            base.Start();

            screen.Set(updater.GetReleaseNotesForCurrentLang(), updater.UpdateInfo.LatestVersion);
        }

        private void Update()
        {
            // Status is pushed every frame, and each push also asks the screen for a layout pass.
            screen.ShowStatus(updater.InstallerDownloadStatus);

            // Progress is sent only while a download is in progress and its total size is known.
            if (updater.InstallerDownloadStatus == InstallerFileDownloadStatus.InProgress
                && updater.InstallerFullFileSize > 0
                && Clock.SecondsSince(updateProgressTimestamp) > 0.2)
            {
                screen.UpdateProgress(updater.InstallerDownloadedSize, updater.InstallerFullFileSize);
                updateProgressTimestamp = Clock.Now;
            }
        }

        public void UpdateAction()
        {
            // Without update info, the click does nothing.
            if (updater.UpdateInfo == null)
            {
                return;
            }

            // CDN installations update in-app through UpdateApp; otherwise the update info's URL
            // is opened.
            if (updater.UpdateInfo.CdnInstallation)
            {
                updater.UpdateApp();
            }
            else
            {
                UIUtils.OpenUrl(updater.UpdateInfo.Url);
            }
        }
    }
}
