/*
 * Maps each FeatureFlag enum value to the backend key and value type used when requesting it, and
 * compares incoming key strings against those keys. FeatureFlagManager uses ToFlag to build its
 * request list and cache keys, so the key text here must match the backend exactly. Entries
 * without an explicit Type keep whatever default FeatureFlagBff assigns.
 */
using System;
using SoldeTia.Bff.Model.Requests;

namespace Sydenor.Backend.FeatureFlags
{
    public static class FeatureFlagExtension
    {
        /// <summary>
        /// Builds a new FeatureFlagBff on every call. Keys follow no single naming scheme: some are
        /// camelCase, others are prefixed kebab-case, so each entry must be copied verbatim from
        /// the backend.
        /// </summary>
        public static FeatureFlagBff ToFlag(this FeatureFlag flag)
        {
            // The Type chosen here decides how FeatureFlagManager parses the value. For example,
            // DefaultAdaptivePacePartnersCount is read with GetInt32, and WorkoutScoring is kept
            // as JSON text.
            return flag switch
            {
                FeatureFlag.DiagnosticsLevel => new FeatureFlagBff
                {
                    Flag = "sydenor-app-diagnostics-level"
                    , Type = FeatureFlagType.String
                },
                FeatureFlag.CorruptedVideoCheck => new FeatureFlagBff { Flag = "corruptedVideoCheck" },
                FeatureFlag.TileViewAnalytics => new FeatureFlagBff { Flag = "tileViewAnalytics" },
                FeatureFlag.GlobalChallenge => new FeatureFlagBff { Flag = "app-global-challenge" },
                FeatureFlag.AdvancedMember => new FeatureFlagBff { Flag = "advancedMember" },
                FeatureFlag.ImmediateAssetsUnload => new FeatureFlagBff { Flag = "immediateAssetsUnload" },
                FeatureFlag.HideReverseTrialScreen => new FeatureFlagBff { Flag = "sydenor-app-reverse-trial-screen-hide" },
                FeatureFlag.DisableAnticheatSupport => new FeatureFlagBff { Flag = "sydenor-app-disable-anticheat-support" },
                FeatureFlag.LongTermChallenge => new FeatureFlagBff { Flag = "app-long-term-challenge" },
                FeatureFlag.RidersPrioritization => new FeatureFlagBff { Flag = "ridersPrioritization" },
                FeatureFlag.TestRiders => new FeatureFlagBff { Flag = "testRiders" },
                FeatureFlag.AppleTV60Fps => new FeatureFlagBff { Flag = "appleTV60Fps" },
                FeatureFlag.AthleteSnapshotCCA => new FeatureFlagBff { Flag = "sydenor-app-athlete-snapshot-cca" },
                FeatureFlag.ZwiftManufacturerDataMonitoring => new FeatureFlagBff { Flag = "sydenor-app-zwift-manufacturer-data-monitoring" },
                FeatureFlag.CustomTutorial => new FeatureFlagBff { Flag = "app-custom-tutorial" },
                FeatureFlag.AdventureTutorial => new FeatureFlagBff { Flag = "sydenor-app-adventure-tutorial" },
                FeatureFlag.MapView => new FeatureFlagBff { Flag = "sydenor-app-map-view" },
                FeatureFlag.DefaultAdaptivePacePartnersCount => new FeatureFlagBff
                    { Flag = "sydenor-app-default-adaptive-pace-partners-count", Type = FeatureFlagType.Int },
                FeatureFlag.WorkoutScoring => new FeatureFlagBff
                    { Flag = "sydenor-app-workout-scoring", Type = FeatureFlagType.Json },
                FeatureFlag.PacingPacePartnerBehavior => new FeatureFlagBff
                    { Flag = "sydenor-app-pacing-pace-partner-behavior", Type = FeatureFlagType.Json },
                FeatureFlag.ChatCooldownConfig => new FeatureFlagBff
                    { Flag = "sydenor-app-chat-cooldown-config", Type = FeatureFlagType.Json },
                FeatureFlag.ActivityBackupsManagement => new FeatureFlagBff
                    { Flag = "sydenor-app-activity-backups-management" },
                FeatureFlag.ZwiftLogLevel => new FeatureFlagBff
                    { Flag = "sydenor-app-zwift-log-level", Type = FeatureFlagType.String },
                FeatureFlag.Video60Fps => new FeatureFlagBff
                    { Flag = "sydenor-app-video-60-fps" },
                FeatureFlag.DisableOcclusion => new FeatureFlagBff
                    { Flag = "sydenor-app-video-disable-occlusion" },
                FeatureFlag.AsyncSnapshotCapture => new FeatureFlagBff
                    { Flag = "sydenor-app-async-snapshot-capture" },
                FeatureFlag.ProgressReportCompAppPromo => new FeatureFlagBff
                    { Flag = "sydenor-app-progress-report-comp-app-promo", Type = FeatureFlagType.String },
                FeatureFlag.DisableVirtualLeaderWkgCap => new FeatureFlagBff
                    { Flag = "sydenor-app-disable-virtual-leader-wkg-cap" },
                _ => new FeatureFlagBff { Flag = "unknown" }
            };
        }

        /// <summary>
        /// Compares without regard to case. For example, "CORRUPTEDVIDEOCHECK" matches
        /// FeatureFlag.CorruptedVideoCheck, whose key is "corruptedVideoCheck". featureFlagKey must
        /// be non-null, because Equals is called on it.
        /// </summary>
        public static bool IsFeatureFlag(this string featureFlagKey, FeatureFlag flag)
        {
            return featureFlagKey.Equals(flag.ToFlag().Flag, StringComparison.OrdinalIgnoreCase);
        }
    }
}
