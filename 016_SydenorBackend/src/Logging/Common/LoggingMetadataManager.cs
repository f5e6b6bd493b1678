/*
 * Keeps a concurrent set of diagnostic tags about the build, device, screen, activity and session,
 * and publishes them to NLog's global diagnostics context as one comma-joined string of key:value
 * pairs. The constructor seeds the fixed build and device tags and publishes once. Every later
 * mutator edits the dictionary, raises BeforeTagsChanged, then rebuilds the published string from
 * scratch. Tags holding empty strings are left out of that string, which is how clearing a tag
 * hides it. User data is published separately as JSON.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils.Training;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Common;
using PeldaRia.Configurations;
using UnityEngine;

namespace Sydenor.Backend.Logging.Common
{
    [UsedImplicitly]
    public class LoggingMetadataManager : ILoggingMetadataManager
    {
        private const string NaTagValue = "na"; 
        private const string SpaceReplaceValue = "-";
        private const string ReplaceValue = " ";
        private const string TagsJoinChar = ",";
        private const string ScreenTagValueExcludeScreen = "screen";
        private const string ScreenTagValueExcludeDesktop = "desktop";
        private const string ScreenTagValueExcludeMobile = "mobile";
        
        private readonly IBuildConfig buildConfig;
        private readonly ConcurrentDictionary<string, string> tags;
        
        /// <summary>
        /// Kept outside the tags dictionary and appended last when publishing, but only when it is
        /// non-empty.
        /// </summary>
        private volatile string appSessionId = string.Empty;

        /// <summary>
        /// Raised after the dictionary has changed but before the new string is published. The
        /// constructor's first publish does not raise it.
        /// </summary>
        public event EventHandler BeforeTagsChanged; 

        public LoggingMetadataManager(IBuildConfig buildConfig)
        {
            this.buildConfig = buildConfig;
            tags = new ConcurrentDictionary<string, string>();
            
            tags.TryAdd("env", GetEnvironment());
            tags.TryAdd("version", ClearTagValue(AppConfig.Version + "." + buildConfig.BuildNumber));
            tags.TryAdd("platform", GetPlatform());
            // A null vendor is replaced by na before it is joined to the device name.
            tags.TryAdd("gpu", ClearTagValue((SystemInfo.graphicsDeviceVendor ?? NaTagValue) + "." + SystemInfo.graphicsDeviceName));
            tags.TryAdd("os", ClearTagValue(SystemInfo.operatingSystem)); 
            tags.TryAdd("cpu", ClearTagValue(SystemInfo.processorType));
            tags.TryAdd("project_id", GetProjectId());
            // The only seeded value not passed through ClearTagValue, so its case and any spaces
            // are kept.
            tags.TryAdd("device_id", SystemInfo.deviceUniqueIdentifier);
            
            SetGlobalTagsVariables();
        }
        /// <summary>
        /// Skips pairs whose key or value is empty, so cleared tags vanish from the output.
        /// </summary>
        public string[] GetCurrentTagsEnum()
        {
            return tags.Where(g => !string.IsNullOrEmpty(g.Key) && !string.IsNullOrEmpty(g.Value))
                .Select(g => g.Key + ":" + g.Value)
                .ToArray();
        }

        /// <summary>
        /// Returns a copy that includes the empty-valued tags GetCurrentTagsEnum would skip.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTags()
        {
            return tags.ToDictionary(g => g.Key, g => g.Value);
        }

        public void RegisterUser(IUserProfile ud)
        {
            var userData = new DatadogUserData
            {
                FirebaseUid = ud.FirebaseUid,
            };
            GlobalDiagnosticsContext.Set("sydenor_user", JsonUtils.ToJSON(userData));
        }

        /// <summary>
        /// Clearing the session through SetAppSession also republishes the tags, so
        /// BeforeTagsChanged handlers fire here too.
        /// </summary>
        public void UnregisterUser()
        {
            GlobalDiagnosticsContext.Set("sydenor_user", (string) null);
            SetAppSession(null);
        }

        public void SetAppSession(string session)
        {
            appSessionId = ClearTagValue(session);
            UpdateGlobalTagsVariables();
        }

        /// <summary>
        /// Example: MainMenuScreenDesktop lowercases to mainmenuscreendesktop, loses the words
        /// screen and desktop to become mainmenu, and is then cleaned. An empty input stores an
        /// empty value, which hides the tag.
        /// </summary>
        public void SetScreen(string screen)
        {
            if (string.IsNullOrEmpty(screen))
            {
                tags[ScreenTagValueExcludeScreen] = string.Empty;
            }
            else
            {
                tags[ScreenTagValueExcludeScreen] = ClearTagValue(screen.ToLower()
                    .Replace(ScreenTagValueExcludeScreen, string.Empty)
                    .Replace(ScreenTagValueExcludeDesktop, string.Empty)
                    .Replace(ScreenTagValueExcludeMobile, string.Empty));
            }
            
            UpdateGlobalTagsVariables();
        }

        /// <summary>
        /// Both tags are overwritten together, and FinishActivity later empties them rather than
        /// removing them.
        /// </summary>
        public void SetActivity(TrainingPrepareSettingsData settings)
        {
            tags["route"] = settings.RouteId.ToString();
            tags["activity"] = ConvertTrainingType(settings);
            UpdateGlobalTagsVariables();
        }
        
        public void FinishActivity()
        {
            tags["route"] = string.Empty;
            tags["activity"] = string.Empty;
            UpdateGlobalTagsVariables();
        }

        public void SetLoggingLevelTag(DiagnosticsLevelType level)
        {
            tags["logging_level"] = ConvertLoggingLevel(level);
            UpdateGlobalTagsVariables();
        }

        /// <summary>
        /// Values are stored as given, without cleaning, and can overwrite any seeded tag such as
        /// env.
        /// </summary>
        public void SetCustomTags(IDictionary<string, string> customTags)
        {
            foreach (KeyValuePair<string,string> customTag in customTags)
            {
                tags[customTag.Key] = customTag.Value;
            }
            
            UpdateGlobalTagsVariables();
        }

        /// <summary>
        /// Missing keys are ignored, and the tags are republished even if nothing was removed.
        /// </summary>
        public void TryRemoveCustomTags(IEnumerable<string> customTagsKeys)
        {
            foreach (var tagKey in customTagsKeys)
            {
                tags.TryRemove(tagKey, out _);
            }
            
            UpdateGlobalTagsVariables();
        }

        /// <summary>
        /// Unlisted enum values fall back to their lowercased enum name.
        /// </summary>
        private static string ConvertLoggingLevel(DiagnosticsLevelType level)
        {
            return level switch
            {
                DiagnosticsLevelType.None => "none",
                DiagnosticsLevelType.Warn => "warn",
                DiagnosticsLevelType.Info => "info",
                DiagnosticsLevelType.Metrics => "metrics",
                DiagnosticsLevelType.Debug => "debug",
                _ => level.ToString().ToLower()
            };
        }
        
        private void UpdateGlobalTagsVariables()
        {
            OnBeforeTagsChanged();
            SetGlobalTagsVariables();
        }
        
        /// <summary>
        /// Reads the volatile session once into a local, so the emptiness check and the appended
        /// text use the same value.
        /// </summary>
        private void SetGlobalTagsVariables()
        {
            var allTags = GetCurrentTagsEnum().AsEnumerable();
            
            var session = appSessionId;
            if (!string.IsNullOrEmpty(session))
            {
                allTags = allTags.Append("app_session_id:" + session);
            }

            GlobalDiagnosticsContext.Set("sydenor_tags", string.Join(TagsJoinChar, allTags));
        }

        private string GetEnvironment()
        {
            return buildConfig.IsDebug
                ? "dev"
                : "prod";
        }
        
        private string GetProjectId()
        {
            return buildConfig.IsDebug
                ? "virtualtraining-dev"
                : "virtualtraining-prod";
        }

        /// <summary>
        /// Editor and player builds share a tag, and any other platform reports unknown.
        /// </summary>
        private string GetPlatform()
        {
            return Platform.RuntimePlatform switch
            {
                RuntimePlatform.WindowsEditor => "win",
                RuntimePlatform.OSXEditor => "osx",
                RuntimePlatform.WindowsPlayer => "win",
                RuntimePlatform.OSXPlayer => "osx",
                RuntimePlatform.IPhonePlayer => "ios",
                RuntimePlatform.Android => "android",
                RuntimePlatform.tvOS => "tvos",
                _ => "unknown"
            };
        }
        
        private void OnBeforeTagsChanged()
        {
            BeforeTagsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Spaces become dashes before trimming, so only other whitespace is trimmed: " Main Menu "
        /// becomes -main-menu-. Null yields an empty string.
        /// </summary>
        private static string ClearTagValue(string value) => value?
            .Replace(ReplaceValue, SpaceReplaceValue)
            .Trim()
            .ToLower() ?? string.Empty;

        /// <summary>
        /// An event id wins over a workout, and a workout wins over watch mode. A session not in
        /// watch mode with neither is training, and only watch mode yields free-ride.
        /// </summary>
        private static string ConvertTrainingType(TrainingPrepareSettingsData settings)
        {
            if (!string.IsNullOrEmpty(settings.EventSessionId))
            {
                return "event";
            }
            
            if (settings.WorkoutId > 0)
            {
                return "workout";
            }

            if (!settings.WatchMode)
            {
                return "training";
            }

            return "free-ride";
        }
    }
}
