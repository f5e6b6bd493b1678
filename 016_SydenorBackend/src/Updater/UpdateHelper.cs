/*
 * Detects when the running version differs from the last recorded one, both app-wide in
 * AppSettingsManager and per user in local settings, and runs one-time migration steps before
 * saving the new version. The app-wide step clears app log-once state, temporary route videos and
 * legacy user folders. The per-user step clears user log-once state and, depending on the previous
 * version, deletes old virtual-partner route files or resets remote-control bindings, then asks
 * for the app-updated screen. Development settings can fake either version, and each cleanup
 * catches its own errors so one failure does not stop the rest.
 */
using System;
using System.IO;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Logging;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Updater
{
    public static class UpdateHelper
    {
        private static readonly ILogger Log               = SydenorLogger.GetLogger();
        /// <summary>
        /// Used when no version was ever stored. "0" compares lower than any real version, so every
        /// version-gated user migration runs on a first launch.
        /// </summary>
        private const           string  DefaultOldVersion = "0";

        public static void CheckAppVersionChanged()
        {
            var (currentVersion, lastRunVersion) = GetVersions(true);
            // Any difference triggers migration, including a downgrade, because only inequality is
            // tested.
            if(VersionComparer.Compare(currentVersion, lastRunVersion) != 0)
            {
                try
                {
                    OnAppVersionChanged(currentVersion, lastRunVersion);
                }
                catch(Exception e)
                {
                    Log.Error(e, "Error updating version for app from {LastRunVersion} to {CurrentVersion}: {Message}", lastRunVersion, currentVersion, e.Message);
                }

                // Saved after the try/catch, so a migration that throws is not run again on the
                // next launch.
                IoC.Get<AppSettingsManager>().Save(s => { s.AppVersion = currentVersion; });
            }
        }

        public static void CheckAppVersionChangedForUser()
        {
            var settings    = IoC.Get<IUserSettingsManager>();
            var userManager = IoC.Get<IUserProfileManager>();

            var (currentVersion, lastRunVersion) = GetVersions(false);
            if(VersionComparer.Compare(currentVersion, lastRunVersion) != 0)
            {
                try
                {
                    OnAppVersionChangedForUser(currentVersion, lastRunVersion);
                }
                catch(Exception e)
                {
                    Log.Error(e, "Error updating version for user {FirebaseUid} from {LastRunVersion} to {CurrentVersion}: {Message}", userManager.GetUser().FirebaseUid, lastRunVersion, currentVersion, e.Message);
                }

                // Both settings are saved only when the version changed, so the updated screen is
                // requested once for each version change.
                settings.SaveLocalSettings(s => { s.AppVersion = currentVersion; });

                // Show app updated screen at next startup
                settings.SaveLocalSettings(s => { s.ShowAppUpdatedScreen = true; });
            }
        }

        private static void OnAppVersionChanged(string newVersion, string oldVersion)
        {
            Log.Info("App version changed from {OldVersion} to {NewVersion}", oldVersion, newVersion);
            Sydenor.Backend.Logging.LogOnceExtension.ClearApp();
            TryRemoveVideoTempFile();
            TryRemoveLegacyUserFolders();
        }

        private static void OnAppVersionChangedForUser(string newVersion, string oldVersion)
        {
            Log.Info("App version changed for user from {OldVersion} to {NewVersion}", oldVersion, newVersion);
            Sydenor.Backend.Logging.LogOnceExtension.ClearUser();

            // Old virtual-partner route files are identified by the `_vp.json` filename suffix.
            if(VersionComparer.Compare(oldVersion, "4.5.0") < 0)
            {
                TryCleanVirtualPartners();
            }

            // The remote control action mapping changed after 4.6.1.
            // Wipe all bindings so users re-learn them.
            if(VersionComparer.Compare(oldVersion, "4.6.1") <= 0)
            {
                TryResetRemoteControlBindings();
            }
        }
        
        private static (string currentVersion, string lastRunVersion) GetVersions(bool global)
        {
            var currentVersion = GetCurrentVersion();
            var lastRunVersion = GetLastRunVersion(global);
            return (currentVersion, lastRunVersion);
        }

        private static string GetLastRunVersion(bool global)
        {
            // The fake value replaces both the app-wide and the per-user stored version.
            var lastRunVersion = AppConfig.Development.FakeLastRunVersion;
            if(lastRunVersion is null)
            {
                lastRunVersion = global ? IoC.Get<AppSettingsManager>().Load().AppVersion : IoC.Get<IUserSettingsManager>().GetLocalSettings().AppVersion;
                lastRunVersion ??= DefaultOldVersion;
            }

            return lastRunVersion;
        }

        private static string GetCurrentVersion()
        {
            // This version includes the build part, so builds of the same release count as
            // different versions.
            return AppConfig.Development.FakeCurrentVersion ?? IoC.Get<PlatformMethods>().GetApplicationVersionWithBuild();
        }

        private static void TryRemoveVideoTempFile()
        {
            try
            {
                IoC.Get<IRouteVideoManager>().RemoveAllTempFiles();
            }
            catch(Exception e)
            {
                Log.Warn(e, "Update method: {Name} fails: {Message}", nameof(TryRemoveVideoTempFile), e.Message);
            }
        }

        /// <summary>
        /// Removes legacy per-user directories.
        /// </summary>
        private static void TryRemoveLegacyUserFolders()
        {
            try
            {
                IoC.Get<UserDao>().RemoveAllLegacyUserFolders();
            }
            catch(Exception e)
            {
                Log.Warn(e, "Failed to remove legacy user folders");
            }
        }

        private static void TryResetRemoteControlBindings()
        {
            try
            {
                IoC.Get<IRemoteControlBindingsResetter>().ResetAllBindings();
                Log.Info("Remote control bindings reset — action mapping enum changed in 4.6.1");
            }
            catch(Exception e)
            {
                Log.Warn(e, "Failed to reset remote control bindings");
            }
        }

        private static void TryCleanVirtualPartners()
        {
            try
            {
                var user = IoC.Get<IUserProfileManager>().GetUser();
                // Only the current user's routes folder is scanned, and only its top level;
                // subfolders are not touched.
                var routesDir = Path.Combine(AppConfig.Storage.DataDir, "users", user.FirebaseUid, "routes");
                if (!Directory.Exists(routesDir))
                {
                    return;
                }

                foreach (var file in Directory.EnumerateFiles(routesDir, "*", SearchOption.TopDirectoryOnly))
                {
                    var name = Path.GetFileName(file);
                    // The suffix match ignores case, so "_VP.json" files are deleted as well.
                    if (name != null && name.EndsWith("_vp.json", StringComparison.OrdinalIgnoreCase))
                    {
                        FileUtils.DeleteFile(file);
                    }
                }
            }
            catch(Exception e)
            {
                // A failure part-way through leaves the files already deleted removed and stops
                // the scan.
                Log.Error(e, "{Name} fails: {Message}", nameof(TryCleanVirtualPartners), e.Message);
            }
        }
    }
}
