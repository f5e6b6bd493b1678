/*
 * Checks the running app version against a per-platform entry in a version manifest fetched from
 * the CDN, caches the accepted entry, and drives the download and launch of an installer.
 * Scheduled refreshes, ForceCheckForUpdate and CheckForUpdateAsync all go through RunCheckAsync,
 * which will not start while another check or an installer download is running. An accepted entry
 * replaces UpdateInfo, is saved through the DAO, and CheckVersions then sets the required and
 * available flags and publishes a matching message. UpdateApp moves the installer through its
 * states: a first call downloads it, and a call after a successful download starts it and quits
 * the app. Info cached by an earlier run is loaded in the constructor, so the flags are set before
 * any network check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Updater.Api;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Http;
using Sydenor.Http.Core;
using Sydenor.Http.Downloader;
using Sydenor.Http.Retry;
using UnityEngine;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Updater
{
    [UsedImplicitly]
    public class AppVersionManager : EventAggregatorSubscriber, IRefreshable
    {
        /// <summary>
        /// ExtractReleaseNotesByLang returns this same static instance whenever no notes are found,
        /// so every caller receives one shared list.
        /// </summary>
        public static readonly List<string>       EmptyReleaseNotes     = new List<string> { "No release notes available" };
        private static readonly ILogger           Log                   = SydenorLogger.GetLogger();
        /// <summary>
        /// With the AlwaysRefreshFromApi flag the window is zero, so cached info stops counting as
        /// fresh for startup as soon as it is stored.
        /// </summary>
        private static readonly TimeSpan          VersionCheckValidity  = AppConfig.Development.AlwaysRefreshFromApi ? TimeSpan.Zero : TimeSpan.FromDays(30);
        /// <summary>
        /// The regular check period is 3600 seconds, or 120 seconds when the AlwaysSchedule
        /// development flag is set.
        /// </summary>
        private static readonly int               CheckRepeatSeconds    = AppConfig.Development.AlwaysSchedule ? 2 * 60 : 60 * 60;
        /// <summary>
        /// ScheduledCheckAsync uses this shorter delay in place of the regular period when a check
        /// could not be performed.
        /// </summary>
        internal const         int                NotCheckedRetrySeconds       = 30;

        /// <summary>
        /// Checked means the manifest entry was accepted and the flags were updated. Rejected means
        /// the entry failed IsAppVersionInfoValid. FetchFailed means the request threw. Skipped
        /// means a check or download was already running. Error means any other exception.
        /// </summary>
        private enum CheckOutcome { Checked, Rejected, FetchFailed, Skipped, Error }
        /// <summary>
        /// DefaultInstallUrl falls back to these constants when the manifest entry has no
        /// InstallUrl.
        /// </summary>
        private const           string                DefaultOsxInstallationUrl = "https://cdn.app-updates.example/update/Sydenor_Installer.dmg";
        private const           string                DefaultWinInstallationUrl = "https://cdn.app-updates.example/update/Sydenor_Installer.exe";
        private readonly        VersionUpdateInfoDao  versionUpdateInfoDao;
        /// <summary>
        /// Stays null when no installer file name is configured.
        /// </summary>
        private readonly        string                installerFileLocalPath;
        private readonly        IHttpRequestManager   requestManager;
        private readonly        IBffMiscClient        bffMiscClient;
        private readonly        ICurrentDateTimeProvider currentDateTimeProvider;

        /// <summary>
        /// Built in the constructor with ScheduledCheckAsync as its action. RefreshAsync asks it to
        /// run only when it is due.
        /// </summary>
        private readonly SchedulePolicyAsync checkScheduler;

        public VersionUpdateInfo?       UpdateInfo { get; private set; }
        public bool                     IsUpdateInfoDownloaded  => UpdateInfo is not null;
        public bool                     IsNewVersionAvailable   {get; private set;}
        public bool                     IsRequiredUpdate        {get; private set;}
        
        /// <summary>
        /// Set only while DownloadInstaller is awaiting the download, so both progress properties
        /// read 0 before and after a download.
        /// </summary>
        private DownloaderToFile        installerDownloader;
        private AtomicBool              checkInProgressAtomic;
        public long                     InstallerFullFileSize      => installerDownloader?.ContentLength ?? 0;
        public long                     InstallerDownloadedSize    => installerDownloader?.DownloadedBytes ?? 0;
        public InstallerFileDownloadStatus InstallerDownloadStatus {get; private set;}

        public bool CheckInProgress
        {
            get => checkInProgressAtomic.Value;
            private set => checkInProgressAtomic.Value = value;
        }
        
        public AppVersionManager(IHttpRequestManager? requestManager, IBffMiscClient? bffMiscClient, ICurrentDateTimeProvider? currentDateTimeProvider, VersionUpdateInfoDao? versionUpdateInfoDao) : base(default)
        {
            this.requestManager            = requestManager       ?? IoC.Get<IHttpRequestManager>();
            this.bffMiscClient             = bffMiscClient        ?? IoC.Get<IBffMiscClient>();
            this.currentDateTimeProvider   = currentDateTimeProvider  ?? IoC.Get<ICurrentDateTimeProvider>();
            this.versionUpdateInfoDao      = versionUpdateInfoDao ?? IoC.Get<VersionUpdateInfoDao>();

            if (!AppConfig.Storage.UpdaterInstallerFileName.IsNullOrEmpty())
            {
                installerFileLocalPath     = Path.Combine(AppConfig.Storage.DataDir, AppConfig.Storage.UpdaterInstallerFileName);
            }

            
            // The repeat period comes from CheckRepeatSeconds. ScheduledCheckAsync can replace the
            // next delay through its result.
            checkScheduler = SchedulePolicyFactory.ClockSchedulePolicyAsync(CheckRepeatSeconds, ScheduledCheckAsync);

            // Restores the flags from the last saved check so the UI can react before the first
            // network check completes.
            UpdateInfo                     = this.versionUpdateInfoDao?.Load();
            if(UpdateInfo is not null)
            {
                (IsRequiredUpdate, IsNewVersionAvailable) = CheckVersions(UpdateInfo, AppConfig.Version);
            }
        }

        /// <summary>
        /// Fetches the list of new features from the BFF for the current business version.
        /// Returns an empty list when nothing is defined or the fetch fails.
        /// </summary>
        public async Task<List<WhatsNewEntry>> GetUpdateFeatureList()
        {
            var                                assemblyVersion = AppConfig.Version.Split('.');
            try
            {
                var businessVersion                            = assemblyVersion[0] + "." + assemblyVersion[1];
                var contractList                                 = await bffMiscClient.GetWhatsNewAsync(businessVersion);
                if(contractList.IsNullOrEmpty())
                {
                    Log.Warn("The what's new list has not yet been defined [version: {Version}]", businessVersion);
                    return new List<WhatsNewEntry>();
                }

                // Each contract entry is wrapped one to one, so the result keeps the order in
                // which the client returned the entries.
                return contractList.ConvertAll(entry => new WhatsNewEntry(entry));
            }
            catch(Exception e)
            {
                Log.Warn(e, "The what's new list fetch has failed [Err: {Error}]", e.Message);
                return new List<WhatsNewEntry>();
            }
        }

        public void ForceCheckForUpdate()
        {
            // Fire-and-forget: the outcome is discarded, and any log entries come from
            // RunCheckAsync.
            CheckForUpdateAsync(CancellationToken.None).AsyncCall();
        }

        public async Task<bool> CheckForUpdateAsync(CancellationToken token)
        {
            // Returns true only for Checked. Skipped, Rejected, FetchFailed and Error all give
            // false.
            return (await RunCheckAsync()) == CheckOutcome.Checked;
        }

        async Task IRefreshable.RefreshAsync()
        {
            await checkScheduler.RunIfScheduled(CancellationToken.None);
        }

        internal async Task<ScheduledActionResult> ScheduledCheckAsync(CancellationToken _)
        {
            var outcome = await RunCheckAsync();
            // FetchFailed and Skipped retry after 30 seconds. Rejected and Error count as
            // successful runs, so the next attempt waits the full period of 3600 seconds.
            return outcome == CheckOutcome.FetchFailed || outcome == CheckOutcome.Skipped
                ? ScheduledActionResultFactory.FailedWithCustomSchedule(NotCheckedRetrySeconds)
                : ScheduledActionResultFactory.Successful;
        }

        private async Task<CheckOutcome> RunCheckAsync()
        {
            // Prevents a manifest check from replacing UpdateInfo, or deleting the installer,
            // while the installer is still downloading.
            if(CheckInProgress || InstallerDownloadStatus == InstallerFileDownloadStatus.DownloadInProgress)
            {
                return CheckOutcome.Skipped;
            }

            CheckInProgress = true;
            try
            {
                Log.Debug("Checking of possible update.");
                return await CheckForUpdateInternal();
            }
            catch(Exception e)
            {
                Log.Error(e, "The check of new update has failed.");
                return CheckOutcome.Error;
            }
            finally
            {
                // Cleared in finally so that a thrown exception cannot leave every later check
                // stuck as Skipped.
                CheckInProgress = false;
            }
        }

        /// <summary>
        /// Returns true when the cached update info is still within its startup-validity window
        /// AND contains a non-empty release-notes payload.
        /// </summary>
        public bool IsUpdateInfoFreshForStartup()
        {
            // Missing or empty release notes make the cache count as not fresh, whatever its age.
            if(UpdateInfo is null || UpdateInfo.ReleaseNotes.IsNullOrEmpty())
            {
                return false;
            }

            // Example: info stored 10 days ago is inside the 30-day window and counts as fresh;
            // info stored 31 days ago does not.
            return UpdateInfo.TimeStamp + VersionCheckValidity > currentDateTimeProvider.GetNow();
        }

        public bool IsUpdateInfoNewerThan(TimeSpan maxAge)
        {
            // Unlike IsUpdateInfoFreshForStartup, this accepts info that has no release notes, and
            // the caller picks the age limit.
            return UpdateInfo is not null && UpdateInfo.TimeStamp + maxAge > currentDateTimeProvider.GetNow();
        }
        
        public List<string> GetReleaseNotesForCurrentLang()
        {
            // If the current language has no notes, the default language is used, and then the
            // shared placeholder list.
            return ExtractReleaseNotesByLang(UpdateInfo?.ReleaseNotes, I18n.Instance.Lang, I18n.Instance.DefaultLang);
        }
        
        public void UpdateApp()
        {
            // IsNewVersionAvailable is set only by CheckVersions on a non-null UpdateInfo, so
            // passing this guard ensures DownloadInstaller has a URL to use.
            if(!IsNewVersionAvailable)
            {
                Log.Warn("Trying to download or install current APP version!");
                return;
            }

            // None and Failed start a download, Downloaded launches the installer, and
            // DownloadInProgress only logs a warning, so repeated clicks do not start a second
            // download.
            switch(InstallerDownloadStatus)
            {
                case InstallerFileDownloadStatus.None:
                case InstallerFileDownloadStatus.Failed:
                    DownloadInstaller();
                    break;
                case InstallerFileDownloadStatus.Downloaded:
                    StartInstaller();
                    break;
                case InstallerFileDownloadStatus.DownloadInProgress:
                    Log.Warn("Trying to update app when download in progress!");
                    break;
                default:
                    break;
            }
        }

        private void StartInstaller()
        {
            if(InstallerDownloadStatus != InstallerFileDownloadStatus.Downloaded)
            {
                return;
            }

            // Starts the downloaded file at its local path and then quits the app.
            Process.Start(installerFileLocalPath);
            ApplicationUtils.Quit();
        }        
        
        /// <summary>
        /// async void: UpdateApp does not wait for it. Callers follow progress through
        /// InstallerDownloadStatus and the two size properties.
        /// </summary>
        private async void DownloadInstaller()
        {
            if((InstallerDownloadStatus == InstallerFileDownloadStatus.Downloaded) || (InstallerDownloadStatus == InstallerFileDownloadStatus.DownloadInProgress))
            {
                return;
            }

            // Deletes any earlier installer file first, but only when the cached info is marked as
            // a CDN installation.
            TryRemoveInstaller();

            // Set before the first await, so RunCheckAsync and later UpdateApp calls see the
            // download as running while it is still pending.
            InstallerDownloadStatus = InstallerFileDownloadStatus.DownloadInProgress;            
            // Downloads use a retry policy built from 5 and ExpDelayGenerator, and each request
            // has a 15-second timeout.
            installerDownloader = new DownloaderToFile(requestManager, UpdateInfo!.Url, installerFileLocalPath)
            {
                RetryPolicy = new DownloaderRetryPolicy(5, TransferRetryPolicy<DownloaderResult>.ExpDelayGenerator),
                RequestTimeout = TimeSpan.FromSeconds(15),
            };

            var result = await installerDownloader.DownloadAsync(QueueId.Videos);
            // Released right after completion, so the progress properties return to 0 whatever the
            // result was.
            installerDownloader = null;
            // NotModified is treated the same as a completed download. Every other status marks
            // the download as Failed, and the next UpdateApp call tries again.
            if(result.Status == DownloaderResultStatus.NotModified || result.Status == DownloaderResultStatus.Downloaded)
            {
                InstallerDownloadStatus = InstallerFileDownloadStatus.Downloaded;
            }
            else
            {
                InstallerDownloadStatus = InstallerFileDownloadStatus.Failed;
            }
        }

        /// <summary>
        ///     Fetches the version info from app-versions.json on the CDN.
        ///     If the info is valid, stores it as UpdateInfo and evaluates whether a new version is available or required.
        /// </summary>
        private async Task<CheckOutcome> CheckForUpdateInternal()
        {
            // Saved on UpdateInfo as CdnInstallation; TryRemoveInstaller deletes installer files
            // only when this is true.
            bool isCdnInstall = Platform.IsDesktop;

            CdnVersionInfoResult cdnVersions;
            try
            {
                cdnVersions = await new AppVersionInfoCdnOperation().SendAsync(requestManager, queueId: QueueId.ServiceRequests);
            }
            catch(Exception e)
            {
                // Log level depends on Log.Once for this key and message: Warn when it returns
                // non-null, Debug otherwise.
                var logLevel = Log.Once("CheckForUpdateInternal", e.Message) != null ? LogLevel.Warn : LogLevel.Debug;
                Log.Log(logLevel, e.InnerException ?? e, "The fetch of app-versions.json has failed. [Err: {Error}]", e.Message);
                return CheckOutcome.FetchFailed;
            }

            var versionInfo = ExtractVersionUpdateInfo(Platform.RuntimePlatform, cdnVersions);
            // A rejected entry leaves the previous UpdateInfo and flags in place.
            if(!IsAppVersionInfoValid(AppConfig.Version, versionInfo))
            {
                return CheckOutcome.Rejected;
            }

            // Url falls back to the platform default, which is null on platforms other than Mac
            // and Windows.
            UpdateInfo = new VersionUpdateInfo
            {
                LatestVersion             = versionInfo!.LatestVersion,
                MinimalVersion            = versionInfo.MinimalVersion,
                ReleaseNotes              = versionInfo.ReleaseNotes,
                Url                       = versionInfo.InstallUrl ?? DefaultInstallUrl(),
                CdnInstallation           = isCdnInstall,
                TimeStamp                 = currentDateTimeProvider.GetNow(),
            };

            // Saved before the flags are computed, so the next launch reloads this entry in the
            // constructor.
            versionUpdateInfoDao.Save(UpdateInfo);
            (IsRequiredUpdate, IsNewVersionAvailable) = CheckVersions(UpdateInfo, AppConfig.Version);
            if(IsRequiredUpdate)
            {
                var logLevel = Log.Once("IsRequiredUpdate", UpdateInfo.MinimalVersion) != null ? LogLevel.Info : LogLevel.Debug;
                Log.Log(logLevel, "App update is required [Version: {Version}, MinimalVersion: {MinimalVersion}]", AppConfig.Version, UpdateInfo.MinimalVersion);
                return CheckOutcome.Checked;
            }

            if(IsNewVersionAvailable)
            {
                return CheckOutcome.Checked;
            }

            // Reached only when the app is current; a leftover installer from an earlier update is
            // then deleted.
            TryRemoveInstaller();
            Log.Debug("App is up to date version: {Version}", AppConfig.Version);
            return CheckOutcome.Checked;
        }


        private void TryRemoveInstaller()
        {
            if(UpdateInfo is not null && UpdateInfo.CdnInstallation)
            {
                FileUtils.DeleteFile(installerFileLocalPath);
                InstallerDownloadStatus = InstallerFileDownloadStatus.None;
            }
        }

        /// <summary>
        /// Returns (required, available); required always implies available. Example with app
        /// 4.5.0: minimal 4.6.0 gives (true, true); minimal 4.4.0 and latest 4.6.0 give (false,
        /// true); latest 4.5.0 gives (false, false). A message is published on every call that
        /// finds an update.
        /// </summary>
        public (bool, bool) CheckVersions(VersionUpdateInfo versionUpdateInfo, string? appVersion)
        {
            if(IsNewer(versionUpdateInfo.MinimalVersion, appVersion))
            {
                messenger?.BeginPublishOnUIThread(new UpdateRequiredMessage(versionUpdateInfo));
                return (true, true);
            }

            if(IsNewer(versionUpdateInfo.LatestVersion, appVersion))
            {
                messenger?.BeginPublishOnUIThread(new UpdateAvailableMessage(versionUpdateInfo));
                return (false, true);
            }

            return (false, false);
        }

        internal string? DefaultInstallUrl()
        {
            if(Platform.IsMac)
            {
                return DefaultOsxInstallationUrl;
            }
            
            if(Platform.IsWindows)
            {
                return DefaultWinInstallationUrl;
            }
            
            return default;           
        }

        /// <summary>
        /// Extracts the version info for the given platform from the CDN version result.
        /// </summary>
        public CdnVersionInfo? ExtractVersionUpdateInfo(RuntimePlatform platform, CdnVersionInfoResult cdnVersions)
        {
            // Editor runtimes map to the matching desktop entry. Any other platform yields null,
            // which IsAppVersionInfoValid rejects.
            return platform switch
            {
                RuntimePlatform.IPhonePlayer         => cdnVersions.IOs,
                RuntimePlatform.Android              => cdnVersions.Android,
                RuntimePlatform.tvOS                 => cdnVersions.TvOs,
                RuntimePlatform.WindowsPlayer        => cdnVersions.Windows,
                RuntimePlatform.WindowsEditor        => cdnVersions.Windows,
                RuntimePlatform.OSXPlayer            => cdnVersions.Osx,
                RuntimePlatform.OSXEditor            => cdnVersions.Osx,
                _                                    => null,
            };
        }

        /// <summary>
        /// Lookup order is lang, then defaultLang, then the shared placeholder. Example: if "de" is
        /// missing or empty and "en" has notes, the "en" notes are returned. A null or empty
        /// dictionary gives the placeholder straight away.
        /// </summary>
        public static List<string> ExtractReleaseNotesByLang(IReadOnlyDictionary<string, List<string>?>? allNotes, string? lang, string? defaultLang)
        {
            if(allNotes.IsNullOrEmpty())
            {
                Log.Error("Release notes not available in app-versions.json");
                return EmptyReleaseNotes;
            }

            List<string>? notes = null;
            if(lang is not null)
            {
                allNotes.TryGetValue(lang, out notes);
            }

            if(notes.IsNullOrEmpty() && defaultLang is not null)
            {
                allNotes.TryGetValue(defaultLang, out notes);
            }

            if(notes.IsNullOrEmpty())
            {
                Log.Error("Release notes not available for [{Lang}] neither for default language in app-version.json", lang);
                return EmptyReleaseNotes;
            }

            return notes;
        }

        /// <summary>
        /// Accepts an entry only when it exists, both versions are present, minimal is not newer
        /// than latest, and the running version is not newer than latest.
        /// </summary>
        public bool IsAppVersionInfoValid(string currentAppVersion, CdnVersionInfo? appVersionInfo)
        {
            var platformDescription = EnumUtils<RuntimePlatform>.GetDescriptionFromEnumValue(Platform.RuntimePlatform);
            if(appVersionInfo is null)
            {
                Log.Error("Update version for platform {Platform} has not been found in app-versions.json", platformDescription);
                return false;
            }

            if(currentAppVersion is null)
            {
                Log.Error("Update check not possible, current app version not provided");
                return false;
            }

            if(appVersionInfo.LatestVersion.IsNullOrEmpty() || appVersionInfo.MinimalVersion.IsNullOrEmpty())
            {
                Log.Error("Latest or minimal version for platform {Platform} is missing in app-versions.json", platformDescription);
                return false;
            }

            // Example: minimal 4.7.0 with latest 4.6.0 is rejected as inconsistent.
            if(IsNewer(appVersionInfo.MinimalVersion, appVersionInfo.LatestVersion))
            {
                Log.Error("Mismatch of minimal and latest version for platform {Platform} in app-versions.json", platformDescription);
                return false;
            }

            // Example: a running 4.7.0 against a latest of 4.6.0 is rejected, so the earlier
            // cached info and flags stay in effect.
            if(IsNewer(currentAppVersion, appVersionInfo.LatestVersion))
            {
                Log.Warn("The current version is higher then latest version for platform {Platform} in app-versions.json", platformDescription);
                return false;
            }

            return true;
        }

        private static bool IsNewer(string? first, string? second)
        {
            // Segments compare as numbers when both parse, so "4.10" is newer than "4.9". If the
            // shared parts are equal, the longer string is newer: "4.6.0" is newer than "4.6".
            return VersionComparer.Compare(first, second) > 0;
        }
    }
}
