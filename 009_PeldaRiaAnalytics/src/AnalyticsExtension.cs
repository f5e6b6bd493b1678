/*
 * Maps platform and component enums to the fixed strings sent with analytics events, and turns
 * exceptions into short reason messages. Unity's RuntimePlatform is first reduced to an
 * AnalyticAppType, and that type's string forms app names such as "game_Android".
 */
using System;
using PeldaRia.Analytics.Model;
using UnityEngine;

namespace PeldaRia.Analytics
{
    public static class AnalyticsExtension
    {
        /// <summary>
        /// Enum values without their own arm, including out-of-range casts, report as "Unknown".
        /// </summary>
        public static string ToAnalyticValue(this AnalyticAppType value)
        {
            return value switch
            {
                AnalyticAppType.Ios       => "iOS",
                AnalyticAppType.Tvos      => "tvOS",
                AnalyticAppType.Osx       => "OSX",
                AnalyticAppType.Android   => "Android",
                AnalyticAppType.Desktop   => "Desktop",
                AnalyticAppType.Unknown   => "Unknown",
                _                         => "Unknown"
            };
        }

        /// <summary>
        /// Unlisted members fall back to their enum name as written, not to a fixed default string.
        /// </summary>
        public static string ToAnalyticsValue(this AnalyticsComponentType act)
        {
            return act switch
            {
                AnalyticsComponentType.Screen => "screen",
                AnalyticsComponentType.View   => "view",
                AnalyticsComponentType.Rect   => "rect",
                AnalyticsComponentType.Tile   => "tile",
                _ => act.ToString(),
            };
        }

        /// <summary>
        /// Example: name "game" on RuntimePlatform.Android gives "game_Android". An unmapped
        /// platform such as LinuxPlayer gives "game_Unknown", and a null name gives "_Android".
        /// </summary>
        public static string ToAppAnalyticValue(this RuntimePlatform platform, string analyticAppName)
        {
            var platformAnalyticValue = platform.ToAnalyticAppType();
            return analyticAppName + "_" + platformAnalyticValue.ToAnalyticValue();
        }

        /// <summary>
        /// Editor and player builds map to the same type, so this value does not tell the editor
        /// apart from a built player.
        /// </summary>
        public static AnalyticAppType ToAnalyticAppType(this RuntimePlatform platform)
        {
            return platform switch
            {
                RuntimePlatform.WindowsPlayer   => AnalyticAppType.Desktop,
                RuntimePlatform.WindowsEditor   => AnalyticAppType.Desktop,
                RuntimePlatform.OSXPlayer       => AnalyticAppType.Osx,
                RuntimePlatform.OSXEditor       => AnalyticAppType.Osx,
                RuntimePlatform.Android         => AnalyticAppType.Android,
                RuntimePlatform.IPhonePlayer    => AnalyticAppType.Ios,
                RuntimePlatform.tvOS            => AnalyticAppType.Tvos,
                _                               => AnalyticAppType.Unknown
            };
        }

        /// <summary>
        /// Reports the innermost exception's message, so a wrapped error shows its root cause; a
        /// null exception yields null.
        /// </summary>
        public static string ToAnalyticReasonMessage(this Exception ex)
        {
            return ex?.GetBaseException().Message;
        }
    }
}
