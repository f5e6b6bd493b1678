/*
 * Exposes the application's configuration as static, typed, read-only properties grouped into
 * nested classes, all backed by one shared ConfigParser. Load fills that parser in layers: a
 * built-in release string, a platform string, a bundled resource, then an ini file in the app data
 * folder and, except on Android, one in streaming assets. Every property reads the parser on each
 * access, so values reflect whatever has been parsed at that moment, and Load (or LoadForTests)
 * has to run before they mean anything. Many development switches also require
 * BuildConfig.IsDebug, so release builds see fixed off values whatever the files contain.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using MPCommon.Messages;
using NLog;
using PeldaRia.AR;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.Backend.Settings
{
    public static class AppConfig
    {
        /// <summary>
        /// General logger for this class, used when Load finishes.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Separate logger under the "Analytics" name; Load reports the version and whether its
        /// debug level is enabled.
        /// </summary>
        private static readonly ILogger AnalyticsLog = SydenorLogger.GetLogger("Analytics");
        /// <summary>
        /// Debug builds look for sydenor_debug.ini and other builds for sydenor.ini, so a debug and
        /// a release install never read each other's file.
        /// </summary>
        private static readonly string SydenorIniFileName = BuildConfig.IsDebug ? "sydenor_debug.ini" : "sydenor.ini";
        /// <summary>
        /// Per-user ini in the application data folder; parsed in Load after all built-in layers.
        /// </summary>
        private static readonly string FileName = Path.Combine(BuildConfig.ApplicationDataPath, SydenorIniFileName);
        /// <summary>
        /// Same file name under Unity's streaming assets folder; parsed last in Load on every
        /// platform except Android.
        /// </summary>
        private static readonly string FileNameStreaming = Path.Combine(Application.streamingAssetsPath, SydenorIniFileName);
        /// <summary>
        /// The single parser shared by every property below; Load adds layers to it and Clear
        /// empties it.
        /// </summary>
        private static readonly ConfigParser ConfigParser = new ConfigParser();
        /// <summary>
        /// Resource name passed to ParseResourceFile in Load as the "ReleaseResource" layer.
        /// </summary>
        public const string SydenorIniResourcesFileName = "rouvyini";

        /// <summary>
        /// Fetches the BuildConfig instance on every access instead of caching it.
        /// </summary>
        private static BuildConfig BuildConfig => BuildConfig.GetInstance();

        /// <summary>
        /// In a debug build with FakeCurrentVersion set, that string wins; in release
        /// FakeCurrentVersion is always null, so Unity's Application.version is used.
        /// </summary>
        public static string Version => Development.FakeCurrentVersion ?? Application.version;

        public static string SystemLang => ConfigParser.GetValue("SystemLang");

        /// <summary>
        /// The subscription check before a ride is always made; no setting turns it off.
        /// </summary>
        public static bool CheckSubscription => true;

        /// <summary>
        /// Forwards to TargetPlatform, so it is false on tvOS and in the editor when
        /// EditorPlatformType is TvOS.
        /// </summary>
        public static bool CanUseExternalBrowser => TargetPlatform.CanUseExternalBrowser;

        /// <summary>
        /// The longest ride, from the MaxTrainingDurationInHours setting; 4 hours, the config value
        /// the training screen names, when no settings layer sets it.
        /// </summary>
        public static double MaxTrainingDurationInHours => Training.MaxTrainingDurationInHours(4);

        /// <summary>
        /// Credential values read from the parser; the release string in Load provides entries for
        /// each of these keys.
        /// </summary>
        public static class Secret
        {
            public static string ClientId => ConfigParser.GetValue("ClientId");
            public static string ClientSecret => ConfigParser.GetValue("ClientSecret");
            public static string EmailCheckApiKey => ConfigParser.GetValue("EmailCheckApiKey");
            public static string ImagesServiceSecretKey => ConfigParser.GetValue("ImagesServiceSecretKey");
            public static string DatadogApiKey => ConfigParser.GetValue("DatadogApiKey");
        }

        /// <summary>
        /// The Uri-typed properties build a new Uri on each access, so a missing or malformed value
        /// throws from the Uri constructor at that moment, not during Load.
        /// </summary>
        public static class Services
        {
            public static Uri NetworkCheckUrl => new Uri(ConfigParser.GetValue("NetworkCheckUrl"));
            public static Uri BffApiUrl => new Uri(ConfigParser.GetValue("BffApiUrl"));
            /// <summary>
            /// Returns exactly BffApiUrl; there is no separate key for it.
            /// </summary>
            public static Uri BffTykApiUrl => BffApiUrl;
            public static Uri AppControlCompAppHubUrl => new Uri(ConfigParser.GetValue("AppControlCompAppHubUrl"));
            public static Uri NrtcMainHubUrl => new Uri(ConfigParser.GetValue("NrtcMainHubUrl"));
            public static Uri NrtcChatHubUrl => new Uri(ConfigParser.GetValue("NrtcChatHubUrl"));
            /// <summary>
            /// String-typed endpoints are returned as read, with no format check.
            /// </summary>
            public static string CdnUrl => ConfigParser.GetValue("CdnUrl");
            public static string ForcedAssetBundlesUrl => ConfigParser.GetValue("ForcedAssetBundlesUrl");
            public static string SydenorComUrl => ConfigParser.GetValue("SydenorComUrl");
            public static string RidersPortalUrl => ConfigParser.GetValue("RidersPortalUrl");
            public static string AccountPortalUrl => ConfigParser.GetValue("AccountPortalUrl");
            public static string ImagesServiceUrl => ConfigParser.GetValue("ImagesServiceUrl");
            
            public static string SnowplowEndpoint => ConfigParser.GetValue("SnowplowEndpoint");
        }

        public static class Storage
        {
            /// <summary>
            /// The configured DataDir is joined to the application data path, so DataDir = data
            /// becomes &lt;ApplicationDataPath&gt;/data; a rooted value replaces the base, as
            /// Path.Combine does.
            /// </summary>
            public static string DataDir => Path.Combine(BuildConfig.ApplicationDataPath, ConfigParser.GetValue("DataDir"));
            /// <summary>
            /// Same folder as DataDir; no separate key exists.
            /// </summary>
            public static string LargeDataDir => DataDir;
            public static string UpdaterInstallerFileName => ConfigParser.GetValue("UpdaterInstallerFileName");
            public static bool StorageNiceJson => ConfigParser.GetBoolValue("StorageNiceJson");
            /// <summary>
            /// Read as an int and widened to long, so the configured value is limited to the int
            /// range.
            /// </summary>
            public static long AvatarAssetsTotalSize => ConfigParser.GetIntValue("AvatarAssetsTotalSize");
        }

        public static class Devices
        {
            /// <summary>
            /// Master switch: turns on the ANT, BLE and Tg adapter debug flags below.
            /// </summary>
            public static bool DebugDeviceAdapter => ConfigParser.GetBoolValue("DebugDeviceAdapter");
            /// <summary>
            /// True when any adapter flag is on; for example DebugBleAll alone turns on
            /// DebugBleAdapter and so this, but not DebugAntAdapter or DebugTgAdapter.
            /// </summary>
            public static bool DebugAnyDeviceAdapter => DebugAntAdapter || DebugBleAdapter || DebugTgAdapter;

            public static bool DisableAntAdapter => ConfigParser.GetBoolValue("DisableAntAdapter");
            public static bool DebugAntAdapter => DebugDeviceAdapter || ConfigParser.GetBoolValue("DebugAntAdapter");

            /// <summary>
            /// Umbrella BLE switch: enables DebugBleAdapter and every per-vendor or per-service
            /// DebugBle flag below.
            /// </summary>
            public static bool DebugBleAll => ConfigParser.GetBoolValue("DebugBleAll");

            public static bool DebugBleAdapter => DebugDeviceAdapter || DebugBleAll || ConfigParser.GetBoolValue("DebugBleAdapter");
            public static bool DebugBleZwift => DebugBleAll || ConfigParser.GetBoolValue("DebugBleZwift");
            public static bool DebugBleHwInterface => DebugBleAll || ConfigParser.GetBoolValue("DebugBleHwInterface");
            public static bool DebugBleDevice => DebugBleAll || ConfigParser.GetBoolValue("DebugBleDevice");
            public static bool DebugBleService => DebugBleAll || ConfigParser.GetBoolValue("DebugBleService");
            public static bool DebugBleCpService => DebugBleAll || ConfigParser.GetBoolValue("DebugBleCpService");
            public static bool DebugBleCscService => DebugBleAll || ConfigParser.GetBoolValue("DebugBleCscService");
            public static bool DebugBleFtms => DebugBleAll || ConfigParser.GetBoolValue("DebugBleFtms");
            public static bool DebugBleStages => DebugBleAll || ConfigParser.GetBoolValue("DebugBleStages");
            public static bool DebugBleTacx => DebugBleAll || ConfigParser.GetBoolValue("DebugBleTacx");
            public static bool DebugBleTechnogym => DebugBleAll || ConfigParser.GetBoolValue("DebugBleTechnogym");
            public static bool DebugBleWahoo => DebugBleAll || ConfigParser.GetBoolValue("DebugBleWahoo");
            public static bool DebugBleWattbike => DebugBleAll || ConfigParser.GetBoolValue("DebugBleWattbike");

            /// <summary>
            /// Disable flags are read on their own and are not touched by any of the debug umbrella
            /// switches.
            /// </summary>
            public static bool DisableBleAdapter => ConfigParser.GetBoolValue("DisableBleAdapter");

            public static bool DebugTgAdapter => DebugDeviceAdapter || ConfigParser.GetBoolValue("DebugTgAdapter");

            /// <summary>
            /// Priority lists are returned as raw strings; interpreting them is left to the
            /// callers.
            /// </summary>
            public static string BleBikeControllablePriorities => ConfigParser.GetValue("BleBikeControllablePriorities");
            public static string BleBikePowerPriorities => ConfigParser.GetValue("BleBikePowerPriorities");
            public static string BleBikeCadencePriorities => ConfigParser.GetValue("BleBikeCadencePriorities");
            public static string BleBikeSpeedPriorities => ConfigParser.GetValue("BleBikeSpeedPriorities");
            
            public static string BleHeartRatePriorities => ConfigParser.GetValue("BleHeartRatePriorities");

            public static string BleRunControllablePriorities => ConfigParser.GetValue("BleRunControllablePriorities");
            public static string BleRunPowerPriorities => ConfigParser.GetValue("BleRunPowerPriorities");
            public static string BleRunCadencePriorities => ConfigParser.GetValue("BleRunCadencePriorities");
            public static string BleRunSpeedPriorities => ConfigParser.GetValue("BleRunSpeedPriorities");

            public static bool SetSourcesTogether => ConfigParser.GetBoolValue("SetSourcesTogether");
            /// <summary>
            /// Honoured only in debug builds; always false in release.
            /// </summary>
            public static bool ForceSimulatorEnabledOnStartUp => BuildConfig.IsDebug && ConfigParser.GetBoolValue("ForceSimulatorEnabledOnStartUp");
        }

        public static class Training
        {
            /// <summary>
            /// The caller supplies the fallback handed to the parser for when the key is not set.
            /// </summary>
            public static double MaxTrainingDurationInHours(double defaultValue) => ConfigParser.GetDoubleValue("MaxTrainingDurationInHours", defaultValue);
            /// <summary>
            /// Falls back to 300 seconds; the release string in Load also sets 300.
            /// </summary>
            public static double MinFlyByTimeInSeconds => ConfigParser.GetDoubleValue("MinFlyByTimeInSeconds", 300);
        }


        /// <summary>
        /// Developer overrides; every member requires BuildConfig.IsDebug, so in release the flags
        /// are false, EditorFps is 0, ExperienceCoefficient is NaN and the remaining members are
        /// null.
        /// </summary>
        public static class Development
        {
            public static bool StorageNoCheckHash => BuildConfig.IsDebug && ConfigParser.GetBoolValue("StorageNoCheckHash");

            public static bool AlwaysRefreshFromApi => BuildConfig.IsDebug && ConfigParser.GetBoolValue("AlwaysRefreshFromApi");

            public static bool AlwaysRefreshToken => BuildConfig.IsDebug && ConfigParser.GetBoolValue("AlwaysRefreshToken");

            public static bool AlwaysSchedule => BuildConfig.IsDebug && ConfigParser.GetBoolValue("AlwaysSchedule");

            public static bool IgnoreNumberOfDevicesCheck => BuildConfig.IsDebug && ConfigParser.GetBoolValue("IgnoreNumberOfDevicesCheck");

            public static bool ShowDebugBar => BuildConfig.IsDebug && ConfigParser.GetBoolValue("ShowDebugBar");

            public static bool ForceShowMandatoryLoading => BuildConfig.IsDebug && ConfigParser.GetBoolValue("ForceShowMandatoryLoading");

            /// <summary>
            /// Zero in release builds whatever the file says.
            /// </summary>
            public static int EditorFps => BuildConfig.IsDebug ? ConfigParser.GetIntValue("EditorFps") : 0;

            /// <summary>
            /// NaN marks "not set" in both build kinds; callers must test it with double.IsNaN,
            /// because NaN never compares equal to itself.
            /// </summary>
            public static double ExperienceCoefficient => BuildConfig.IsDebug ? ConfigParser.GetDoubleValue("ExperienceCoefficient", double.NaN) : double.NaN;


            /// <summary>
            /// Read by Version, so setting it in a debug build changes the version the app reports.
            /// </summary>
            public static string FakeCurrentVersion => BuildConfig.IsDebug ? ConfigParser.GetValue("FakeCurrentVersion") : null;

            public static string FakeLastRunVersion => BuildConfig.IsDebug ? ConfigParser.GetValue("FakeLastRunVersion") : null;

            /// <summary>
            /// Nullable enum read; null in release builds.
            /// </summary>
            public static ConnectionLimitationStatus? FakeMultiplayerConnectionLimitation =>
                BuildConfig.IsDebug ? ConfigParser.GetEnum<ConnectionLimitationStatus>("FakeMultiplayerConnectionLimitation") : (ConnectionLimitationStatus?)null;

            public static string OverrideMpEndpoint => BuildConfig.IsDebug ? ConfigParser.GetValue("OverrideMpEndpoint") : null;


            /// <summary>
            /// A debug build with no value gives 0, while release gives null, so null here means
            /// release and not a zero offset.
            /// </summary>
            public static int? OverrideTimeProviderOffsetSeconds => BuildConfig.IsDebug ? ConfigParser.GetIntValue("OverrideTimeProviderOffsetSeconds", 0) : (int?)null;

            public static DateTime? OverrideLastFtpTestDate => BuildConfig.IsDebug ? ConfigParser.GetDateTimeValue("OverrideLastFtpTestDate") : (DateTime?)null;
        }

        /// <summary>
        /// Unlike Development, these switches are not tied to BuildConfig.IsDebug and take effect
        /// in any build that sets them.
        /// </summary>
        public static class Debug
        {
            public static bool DebugContentProviders => ConfigParser.GetBoolValue("DebugContentProviders");
            public static bool DebugHttp => ConfigParser.GetBoolValue("DebugHttp");
            public static bool DebugVideoMonitoring => ConfigParser.GetBoolValue("DebugVideoMonitoring");
            public static bool DebugBff => ConfigParser.GetBoolValue("DebugBff");
            public static bool DebugFriends => ConfigParser.GetBoolValue("DebugFriends");
            public static bool DebugAppStartConfiguration => ConfigParser.GetBoolValue("DebugAppStartConfiguration");
            public static bool DebugRouteVideoManager => ConfigParser.GetBoolValue("DebugRouteVideoManager");
            public static bool DebugRouteSegments => ConfigParser.GetBoolValue("DebugRouteSegments");
            public static bool DebugVideoPlayers => ConfigParser.GetBoolValue("DebugVideoPlayers");
            public static bool DebugARManager => ConfigParser.GetBoolValue("DebugARManager");
            public static bool DebugWebRequestManagerOperations => ConfigParser.GetBoolValue("DebugWebRequestManagerOperations");
            public static bool DebugUserAuth => ConfigParser.GetBoolValue("DebugUserAuth");
            public static bool DebugMpCommon => ConfigParser.GetBoolValue("DebugMpCommon");
            public static bool DebugSignalR => ConfigParser.GetBoolValue("DebugSignalR");
            public static bool DebugApiOperation => ConfigParser.GetBoolValue("DebugApiOperation");
            public static bool DebugNetworkChecking => ConfigParser.GetBoolValue("DebugNetworkChecking");
            public static bool DebugCaching => ConfigParser.GetBoolValue("DebugCaching");
            public static bool DebugAvatar => ConfigParser.GetBoolValue("DebugAvatar");
            public static bool DebugVideoPlayer => ConfigParser.GetBoolValue("DebugVideoPlayer");
        }

        /// <summary>
        /// The same switches as Debug, under the name some callers use for them.
        /// </summary>
        public static class DebugLog
        {
            public static bool DebugContentProviders => Debug.DebugContentProviders;
            public static bool DebugHttp => Debug.DebugHttp;
            public static bool DebugRouteSegments => Debug.DebugRouteSegments;
            public static bool DebugVideoMonitoring => Debug.DebugVideoMonitoring;
            public static bool DebugWebRequestManagerOperations => Debug.DebugWebRequestManagerOperations;
        }

        public static class Monitoring
        {
            /// <summary>
            /// Plain int read with no default argument and no build check.
            /// </summary>
            public static int MonitoringVideoFramesIgnoreGap => ConfigParser.GetIntValue("MonitoringVideoFramesIgnoreGap");

            /// <summary>
            /// Picks one of three keys by build kind; the editor or a debug-macro build is checked
            /// first, so it reads DiagnosticsLevelDebug even when the dev macro is also set, and
            /// only other builds read DiagnosticsLevel, which the release string sets to 0.
            /// </summary>
            public static int DiagnosticsLevel
            {
                get
                {
                    if (SystemConfig.IsEditor || SystemConfig.IsDebugBuildMacro)
                    {
                        return ConfigParser.GetIntValue("DiagnosticsLevelDebug");
                    }
                    else if (SystemConfig.IsDevBuildMacro)
                    {
                        return ConfigParser.GetIntValue("DiagnosticsLevelDev");
                    }
                    else
                    {
                        return ConfigParser.GetIntValue("DiagnosticsLevel");
                    }
                }
            }

            /// <summary>
            /// Requires a debug build as well as the key.
            /// </summary>
            public static bool LogHttpRequests => BuildConfig.IsDebug && ConfigParser.GetBoolValue("LogHttpRequests");
        }

        public static class TargetPlatform
        {
            /// <summary>
            /// Lets the editor pretend to run on a chosen platform; null when the key is not set.
            /// </summary>
            public static PlatformType? EditorPlatformType => ConfigParser.GetEnum<PlatformType>("EditorPlatformType");

            /// <summary>
            /// True on a real tvOS device, or in the editor when EditorPlatformType is TvOS;
            /// outside the editor the config value is ignored.
            /// </summary>
            public static bool TvOsOrEditorTvOs => Platform.IsTvOs || (Application.isEditor && EditorPlatformType == PlatformType.TvOS);

            /// <summary>
            /// External browsers are ruled out exactly when the tvOS check above is true.
            /// </summary>
            public static bool CanUseExternalBrowser => !TvOsOrEditorTvOs;
        }

        public static class Network
        {
            /// <summary>
            /// Each method passes the caller's default to the parser, so the config value applies
            /// only when one is set.
            /// </summary>
            public static int NumberOfApiCheckingAttempts(int defaultValue) => ConfigParser.GetIntValue("NumberOfApiCheckingAttempts", defaultValue);
            public static int NetworkReachabilityCheckingInterval(int defaultValue) => ConfigParser.GetIntValue("NetworkReachabilityCheckingInterval", defaultValue);
            public static int ApiCheckingInterval(int defaultValue) => ConfigParser.GetIntValue("ApiCheckingInterval", defaultValue);
        }

        /// <summary>
        /// Builds the full configuration and then parses the given text as a final "Tests" layer,
        /// after every other layer.
        /// </summary>
        public static void LoadForTests(string str)
        {
            Load();
            ConfigParser.ParseString(str, "Tests");            
        }

        public static void Load()
        {
            // Built-in release values, parsed first as the "Release" layer, so every later layer
            // and ini file is parsed after them.
            var releaseIniData = @"
ClientId = <CLIENT_ID>
ClientSecret = <CLIENT_SECRET>
EmailCheckApiKey = <EMAIL_CHECK_API_KEY>
DataDir = data
NetworkCheckUrl = https://api.example
BffApiUrl = https://app-gateway.example
SydenorComUrl = https://www.example
RidersPortalUrl = https://riders.example
AccountPortalUrl = https://account.example
CdnUrl = https://cdn.example
ImagesServiceUrl = https://images.example
ImagesServiceSecretKey = <IMAGES_SERVICE_SECRET_KEY>
SetSourcesTogether = true
AppControlCompAppHubUrl = https://appcontrol.example/ar
NrtcMainHubUrl = https://nrtc.example/main
NrtcChatHubUrl = https://nrtc.example/chat
SnowplowEndpoint = collector.example
DiagnosticsLevel = 0
DatadogApiKey = <DATADOG_API_KEY>
MinFlyByTimeInSeconds = 300
";

            var releasePlatformIni = @"
UpdaterInstallerFileName = Sydenor_Installer.exe
";

    // Layer order: release string, platform string, then the bundled resource file.
    ConfigParser.ParseString(releaseIniData, "Release");
    ConfigParser.ParseString(releasePlatformIni, "ReleasePlatform");
    ConfigParser.ParseResourceFile(SydenorIniResourcesFileName, "ReleaseResource", true);

    ConfigParser.ParseString(null, "Debug");


            // The user ini files come after every built-in layer.
            ConfigParser.ParseFile(FileName);
            if (!Platform.IsAndroid)
            {
                // Android does not have streaming files accessible from code
                ConfigParser.ParseFile(FileNameStreaming);
            }

            // Logged only after all layers are parsed, so the paths shown are the ones the app
            // will use.
            Log.Info("Config loaded Data dir: {DataDir}, Large Data dir: {LargeDataDir}", Storage.DataDir, Storage.LargeDataDir);
            AnalyticsLog.Info("Config loaded, version:{Version}, debugEnabled: {IsDebugEnabled}", Version, AnalyticsLog.IsDebugEnabled);

            // Runs after parsing so the copied switches see the loaded values.
            ConfigureDependencies();
        }

        private static void ConfigureDependencies()
        {
            // Copies the current values once into other libraries' static config; later changes
            // reach them only if Load runs again.
            MPCommon.Config.Debug = Debug.DebugMpCommon;
            global::PeldaRia.Configurations.Config.DebugVideoPlayers = Debug.DebugVideoPlayers;
        }

        /// <summary>
        /// Empties the shared parser; properties read afterwards see no values until Load runs
        /// again.
        /// </summary>
        public static void Clear()
        {
            ConfigParser.Clear();
        }
    }
}
