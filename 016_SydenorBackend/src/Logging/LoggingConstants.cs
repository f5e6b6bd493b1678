/*
 * String names and values used by logging: global and per-event property keys, custom tag names,
 * and the allowed values for the env, platform, logging-level, project and activity tags.
 * Everything here is const, so the values are compiled into callers and a changed string needs
 * those callers rebuilt.
 */
namespace Sydenor.Backend.Logging
{
    public static class LoggingConstants
    {
        /// <summary>
        /// Keys for the tag list and the user, stored as global properties.
        /// </summary>
        public static class GlobalProperties
        {
            public const string Tags = "sydenor_tags";
            public const string User = "sydenor_user";
        }
        
        /// <summary>
        /// Keys attached to single log events. Their casing is mixed, as in ThreadId against
        /// finished_thread_id, and each must be matched exactly.
        /// </summary>
        public static class EventProperties
        {
            public const string LogMetrics = "sydenor_metric";
            public const string Duration = "sydenor_duration";
            public const string Http = "sydenor_http";
            
            public const string ThreadId = "ThreadId";
            public const string FinishedThreadId = "finished_thread_id";
            
            public const string InCache = "InCache";
            public const string Refresh = "Refresh";
            public const string CacheName = "CacheName";
        }
        
        /// <summary>
        /// Tag names; env, platform, logging_level, project_id and activity each have a value class
        /// with the same name further down.
        /// </summary>
        public static class CustomTagsNames
        {
            public const string Env = "env";
            public const string Version = "version";
            public const string Platform = "platform";
            public const string Screen = "screen";
            public const string Gpu = "gpu";
            public const string Os = "os";
            public const string Cpu = "cpu";
            public const string ProjectId = "project_id";
            public const string Route = "route";
            public const string Activity = "activity";
            public const string DeviceId = "device_id";
            public const string AppSessionId = "app_session_id";
            public const string LoggingLevel = "logging_level";
            public const string PerformanceTestId = "performance_test_id";
            public const string VideoPlayer = "video_player";
            public const string VideoPlayerQuality = "video_player_quality";
            public const string VideoPlayerHwAcc = "video_player_hw_acc";
        }
        
        /// <summary>
        /// Same strings as ContextConstants.Environment.Dev and Prod.
        /// </summary>
        public static class EnvTagValues
        {
            public const string Dev = "dev";
            public const string Prod = "prod";
        }
        
        /// <summary>
        /// Same strings as ContextConstants.Device.Platforms, but public here, so code outside this
        /// assembly can read them.
        /// </summary>
        public static class PlatformTagValues
        {
            public const string OsX = "osx";
            public const string Win = "win";
            public const string AppleIOs = "ios";
            public const string AppleTvOs = "tvos";
            public const string Android = "android";
            public const string Unknown = "unknown";
        }

        /// <summary>
        /// Internal, with one string per DiagnosticsLevelType member; Warning's value is the short
        /// form warn.
        /// </summary>
        internal static class LoggingLevelTagValues
        {
            internal const string Debug = "debug";
            internal const string Info = "info";
            internal const string Warning = "warn";
            internal const string None = "none";
            internal const string Metrics = "metrics";
        }

        /// <summary>
        /// Project id tag values, one for dev and one for prod.
        /// </summary>
        public static class ProjectIdTagValues
        {
            public const string Dev = "virtualtraining-dev";
            public const string Prod = "virtualtraining-prod";
        }
        
        /// <summary>
        /// Activity tag values; TimeTrial and FreeRide are hyphenated.
        /// </summary>
        public static class ActivityTagValues
        {
            public const string Event = "event";
            public const string Workout = "workout";
            public const string TimeTrial = "time-trial";
            public const string FreeRide = "free-ride";
            public const string Training = "training";
        }
    }
}
