/*
 * Converts settings identifiers between the backend's snake_case keys and the SettingsType enum,
 * and turns a SettingsType into the localised label shown in the UI. ConvertToSettingsType maps
 * each known string to one enum value and falls back to Unknown; two pairs of keys share a value.
 * GetTranslatedTitle looks up one I18n key per type, joins two keys for the virtual shifting gear
 * types and returns an empty string when a type has no label. Every type that
 * ConvertToSettingsType can return, except Unknown, has a label.
 */
using JetBrains.Annotations;
using Sydenor.Backend.Translation;
using UnityEngine;

namespace Sydenor.Backend.Settings
{
    public static class SettingsTypeExtensions
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "Sounds" or " sounds" gives Unknown. Null also
        /// gives Unknown, because no constant pattern matches null and only the discard arm
        /// applies.
        /// </summary>
        public static SettingsType ConvertToSettingsType(this string type)
        {
            // Both "select_action" and "controls_select" give SelectAction, and both
            // "controls_back_cancel" and "back_cancel" give BackCancel. The enum value alone
            // therefore can't tell which key was received.
            return type switch
            {
                "ride_screen_customization" => SettingsType.RideScreenCustomization,
                "workout_screen_customization" => SettingsType.WorkoutScreenCustomization,
                "menu_ui_scale" => SettingsType.MenuUiScale,
                "sounds" => SettingsType.Sounds,
                "language" => SettingsType.Language,
                "downloads" => SettingsType.Downloads,
                "panorama" => SettingsType.Panorama,
                "ride_next" => SettingsType.RideNext,
                "enable_warmup_cooldown" => SettingsType.EnableWarmupCooldown,
                "enable_wifi_sensor" => SettingsType.EnableWifiSensor,
                "auto_snapshots" => SettingsType.AutoSnapshots,
                "save_warmup_cooldown" => SettingsType.SaveWarmupCooldown,
                "show_perceived_effort_survey" => SettingsType.ShowPerceivedEffortSurvey,
                "apple_health" => SettingsType.AppleHealth,
                "on_screen_virtual_shifting" => SettingsType.OnScreenVirtualShifting,
                "custom_device" => SettingsType.CustomDevice,
                "navigation_right" => SettingsType.NavigationRight,
                "navigation_left" => SettingsType.NavigationLeft,
                "navigation_up" => SettingsType.NavigationUp,
                "navigation_down" => SettingsType.NavigationDown,
                "select_action" => SettingsType.SelectAction,
                "controls_select" => SettingsType.SelectAction,
                "controls_back_cancel" => SettingsType.BackCancel,
                "back_cancel" => SettingsType.BackCancel,
                "virtual_shifting_gear_up" => SettingsType.VirtualShiftingGearUp,
                "virtual_shifting_gear_down" => SettingsType.VirtualShiftingGearDown,
                "kudos" => SettingsType.Kudos,
                "snapshot" => SettingsType.Snapshot,
                "pause_resume" => SettingsType.PauseResume,
                "hide_interface" => SettingsType.HideInterface,
                "skip_workout_segment" => SettingsType.SkipWorkoutSegment,
                "erg_mode_on_off" => SettingsType.ErgModeOnOff,
                "create_lap" => SettingsType.CreateLap,
                "chat_toggle" => SettingsType.ChatToggle,
                "ghost_riders" => SettingsType.GhostRiders,
                "reality_level" => SettingsType.RealityLevel,
                "camera_distance" => SettingsType.CameraDistance,
                "hide_others" => SettingsType.HideOthers,
                "route_segments" => SettingsType.RouteSegments,
                "graphics_quality" => SettingsType.GraphicsQuality,
                "video_quality" => SettingsType.VideoQuality,
                "video_hw_acceleration" => 
                    SettingsType.VideoHwAcceleration,
                _ => SettingsType.Unknown
            };
        }
        
        /// <summary>
        /// Returns a localised label, or an empty string for types with no entry. For example,
        /// "ride_next" converts to RideNext, which looks up "SettingsRecommendNextRideLabel"
        /// through I18n.Get.
        /// </summary>
        public static string GetTranslatedTitle(this SettingsType type)
        {
            // The gear labels are two translated parts joined with no separator, so any space
            // between them has to come from the translations themselves.
            if (type == SettingsType.VirtualShiftingGearUp)
            {
                return 
                    $"{I18n.Get("SettingsVirtualShiftingGearUpLabel1")}" +
                    I18n.Get("SettingsVirtualShiftingGearUpLabel2");
            }
            
            // Handled before the table for the same reason as gear up: its label is built from two
            // keys, not one.
            if (type == SettingsType.VirtualShiftingGearDown)
            {
                return 
                    $"{I18n.Get("SettingsVirtualShiftingGearDownLabel1")}" +
                    I18n.Get("SettingsVirtualShiftingGearDownLabel2");
            }

            // Unknown, and any type without an arm, maps to an empty key, which the check below
            // turns into an empty result.
            string key = type switch
            {
                SettingsType.RideScreenCustomization => "SettingsRideScreenLabel",
                SettingsType.WorkoutScreenCustomization => "SettingsWorkoutScreenLabel",
                SettingsType.MenuUiScale => "SettingsMenuUIScaleLabel",
                SettingsType.Sounds => "SettingsSoundsLabel",
                SettingsType.Language => "SettingsLanguageLabel",
                SettingsType.Downloads => "SettingsDownloadsLabel",
                SettingsType.Panorama => "SettingsPanoramicViewLabel",
                SettingsType.RideNext => "SettingsRecommendNextRideLabel",
                SettingsType.EnableWarmupCooldown => "SettingsEnableWarmupCooldownLabel",
                SettingsType.AutoSnapshots => "SettingsAutoSnapshotsLabel",
                SettingsType.SaveWarmupCooldown => "SettingsSaveWarmupCooldownLabel",
                SettingsType.EnableWifiSensor => "SettingsWifiSensorEnabledLabel",
                SettingsType.ShowPerceivedEffortSurvey => "SettingsRpeLabel",
                SettingsType.AppleHealth => "SettingsAppleHealthLabel",
                SettingsType.OnScreenVirtualShifting => "SettingsOnScreenVirtualShiftingLabel",
                SettingsType.NavigationRight => "SettingsNavigationRightLabel",
                SettingsType.CustomDevice => "SettingsControlsCustomDeviceLabel",
                SettingsType.NavigationLeft => "SettingsNavigationLeftLabel",
                SettingsType.NavigationUp => "SettingsNavigationUpLabel",
                SettingsType.NavigationDown => "SettingsNavigationDownLabel",
                SettingsType.SelectAction => "SettingsControlsSelectLabel",
                SettingsType.BackCancel => "SettingsControlsBackCancelLabel",
                SettingsType.Kudos => "SettingsKudosLabel",
                SettingsType.Snapshot => "SettingsSnapshotLabel",
                SettingsType.PauseResume => "SettingsPauseResumeLabel",
                SettingsType.HideInterface => "SettingsHideInterfaceLabel",
                SettingsType.SkipWorkoutSegment => "SettingsSkipWorkoutSegmentLabel",
                SettingsType.ErgModeOnOff => "SettingsErgModeOnOffLabel",
                SettingsType.CreateLap => "SettingsCreateLapLabel",
                SettingsType.ChatToggle => "SettingsChatToggleLabel",
                SettingsType.GhostRiders => "RideSettingsGhostRiders",
                SettingsType.RealityLevel => "RideSettingsRealityLevel",
                SettingsType.CameraDistance => "SettingsCameraDistanceDropdownLabel",
                SettingsType.HideOthers => "SettingsHideOtherUsersLabel",
                SettingsType.RouteSegments => "SettingsSydenorRouteSegmentsLabel",
                SettingsType.GraphicsQuality => "SettingsGraphicsQualityDropdownLabel",
                SettingsType.VideoQuality => "SettingsVideoQualityDropdownLabel",
                SettingsType.VideoHwAcceleration => "SettingsHwAccelerationLabel",
                _ => string.Empty,
            };

            // The lookup is skipped for an empty key, so I18n.Get is never called for types
            // without a label.
            if (!string.IsNullOrEmpty(key))
            {
                return I18n.Get(key);
            }

            return string.Empty;
        }
    }
}
