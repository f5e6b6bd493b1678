/*
 * Computes UI scaling settings (match mode and reference resolution) for each screen category and
 * applies them to uGUI CanvasScalers or UI Toolkit PanelSettings. The static constructor runs
 * ReloadScaling once, which rebuilds the cached dashboard, training and legacy settings, raises
 * OnScalingChanged and logs any change. GetScalingFor picks a category from a screen's ScalingType
 * and clamps its reference resolution to the screen's optional limits. Dashboard and training
 * resolutions come from per-platform tables in ScalingConstants, either a default resolution
 * divided by a user multiplier or a size derived from the screen's physical DPI.
 */
using System;
using NLog;
using Sydenor.Backend.Common.ScreenSystem;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit;
using PeldaRia.Common;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.ScreenSystem
{
    public static class Scaler {
        private static readonly NLog.ILogger Log;
        /// <summary>
        /// Log is assigned before ReloadScaling because the reload path ends in SendLog, which
        /// writes to it.
        /// </summary>
        static Scaler() {
            Log = SydenorLogger.GetLogger();
            ReloadScaling();
        }

        /// <summary>
        /// These three are recomputed only by ReloadScaling, so between reloads they return the
        /// cached values.
        /// </summary>
        public static ScalingSettings DashboardScaling { get; private set; }
        public static ScalingSettings TrainingScaling { get; private set; }
        public static ScalingSettings LegacyScaling { get; private set; }

        /// <summary>
        /// While a provider is null or returns null, dashboard scaling uses ScalingModifier.M
        /// (multiplier 1.0) and training scaling uses multiplier 1, so they must be set before a
        /// reload for user preferences to take effect.
        /// </summary>
        public static Func<UserSettingsDataLocal> LocalUserSettings = null;
        public static Func<UserSettingsDataRemote> RemoteUserSettings = null;

        /// <summary>
        /// Raised after all three cached settings are replaced, so handlers read a consistent set.
        /// </summary>
        public static event Action OnScalingChanged;

        /// <summary>
        /// ScaleMode is fixed to ScaleWithScreenSize for every instance, and as a value type each
        /// copy can be changed without touching the cached properties.
        /// </summary>
        public struct ScalingSettings {
            public CanvasScaler.ScreenMatchMode ScreenMatchMode;
            public CanvasScaler.ScaleMode ScaleMode => CanvasScaler.ScaleMode.ScaleWithScreenSize;
            public float MatchWidthOrHeight;
            public Vector2Int ReferenceResolution;
        }

        /// <summary>
        /// A fresh instance on each access; 0.5 weights width and height equally against 1920x1080.
        /// </summary>
        public static ScalingSettings UpdateScreenScaling => new() {
            ScreenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight,
            MatchWidthOrHeight = 0.5f,
            ReferenceResolution = new Vector2Int(1920, 1080)
        };
        /// <summary>
        /// A match value of 0 scales by width only.
        /// </summary>
        public static ScalingSettings LoginScreenScaling => new() {
            ScreenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight,
            MatchWidthOrHeight = 0f,
            ReferenceResolution = new Vector2Int(1920, 1080)
        };

        public static void ApplyScaling(System.Collections.Generic.IReadOnlyCollection<IScreen> screens) {
            foreach (var screen in screens) {
                ApplyScaling(screen);
            }
        }

        /// <summary>
        /// Screens that are neither BaseScreen nor UitkScreen get nothing applied; a BaseScreen
        /// needs a CanvasScaler on its own GameObject.
        /// </summary>
        public static void ApplyScaling(IScreen screen) {
            var scaling = GetScalingFor(screen);
            if (screen is BaseScreen baseScreen) {
                ApplyScaling(baseScreen.GetComponent<CanvasScaler>(), scaling);
            } else if (screen is UitkScreen uitkScreen) {
                ApplyScaling(uitkScreen.Panel, scaling);
            }
        }

        public static void ApplyScaling(CanvasScaler scaler, ScalingSettings scaling) {
            scaler.uiScaleMode = scaling.ScaleMode;
            scaler.screenMatchMode = scaling.ScreenMatchMode;
            scaler.referenceResolution = scaling.ReferenceResolution;
        }

        public static void ApplyScaling(UnityEngine.UIElements.PanelSettings panel, ScalingSettings scaling) {
            // Maps the uGUI scale mode onto the UI Toolkit enum; since ScaleMode is always
            // ScaleWithScreenSize here, the default arm yields the same value.
            panel.scaleMode = scaling.ScaleMode switch {
                CanvasScaler.ScaleMode.ConstantPhysicalSize => UnityEngine.UIElements.PanelScaleMode.ConstantPhysicalSize,
                CanvasScaler.ScaleMode.ConstantPixelSize => UnityEngine.UIElements.PanelScaleMode.ConstantPixelSize,
                CanvasScaler.ScaleMode.ScaleWithScreenSize => UnityEngine.UIElements.PanelScaleMode.ScaleWithScreenSize,
                _ => UnityEngine.UIElements.PanelScaleMode.ScaleWithScreenSize
            };
            panel.match = scaling.MatchWidthOrHeight;
            panel.referenceResolution = scaling.ReferenceResolution;
        }

        /// <summary>
        /// The three settings are rebuilt first because both the event handlers and the analytics
        /// helper read DashboardScaling and TrainingScaling.
        /// </summary>
        public static void ReloadScaling()
        {
            DashboardScaling = GetDashboardScaling();
            TrainingScaling = GetTrainingScaling();
            LegacyScaling = GetLegacyScaling();
            OnScalingChanged?.Invoke();
            ScalerAnalyticsHelper.OnScalingUpdate();
        }

        /// <summary>
        /// Screens implementing IScaling get their category clamped to their own limits; for
        /// example dashboard 1669x939 with a minimum of 1800x1000 becomes 1800x1000.
        /// </summary>
        public static ScalingSettings GetScalingFor(IScreen screen) {
            if (screen is IScaling scalingScreen) {
                var minScalingLimit = scalingScreen.MinimumReferenceResolution;
                var maxScalingLimit = scalingScreen.MaximumReferenceResolution;
                // ScalingType is compared against types that share the category names, not against
                // the properties.
                if (scalingScreen.ScalingType == typeof(DashboardScaling)) {
                    return TryLimit(DashboardScaling, minScalingLimit, maxScalingLimit);
                } else if (scalingScreen.ScalingType == typeof(TrainingScaling)) {
                    return TryLimit(TrainingScaling, minScalingLimit, maxScalingLimit);
                } else if (scalingScreen.ScalingType == typeof(UpdateScreenScaling)) {
                    return TryLimit(UpdateScreenScaling, minScalingLimit, maxScalingLimit);
                } else if (scalingScreen.ScalingType == typeof(LoginScreenScaling)) {
                    return TryLimit(LoginScreenScaling, minScalingLimit, maxScalingLimit);
                } else if (scalingScreen.ScalingType == typeof(LegacyScaling)) {
                    return TryLimit(LegacyScaling, minScalingLimit, maxScalingLimit);
                } else {
                    // An unrecognised type is logged and falls back to legacy settings, still
                    // clamped to the screen's limits.
                    Log.Warn($"Unknown scaling type {scalingScreen.ScalingType} for screen {screen.name} [{screen.GetType()}]");
                    return TryLimit(LegacyScaling, minScalingLimit, maxScalingLimit);
                }
            } else {
                // Screens without IScaling get the cached legacy settings with no clamping.
                return LegacyScaling;
            }
        }

        /// <summary>
        /// A missing limit falls back to the settings' own resolution, leaving that side
        /// unconstrained; 1600x900 with min null and max (1400,1000) gives 1400x900, clamping each
        /// axis on its own.
        /// </summary>
        private static ScalingSettings TryLimit(ScalingSettings settings, Vector2Int? minLimit, Vector2Int? maxLimit) {
            var min = minLimit ?? settings.ReferenceResolution;
            var max = maxLimit ?? settings.ReferenceResolution;
            var resolution = new Vector2Int(
                Mathf.Clamp(settings.ReferenceResolution.x, min.x, max.x),
                Mathf.Clamp(settings.ReferenceResolution.y, min.y, max.y)
            );

            // settings is a struct copy, so the cached property values stay as they were.
            settings.ReferenceResolution = resolution;
            return settings;
        }

        /// <summary>
        /// Expand platforms divide the platform default resolution by the user multiplier: SmallPC
        /// 1920x1080 with L (1.15) gives 1669x939, so a larger multiplier means a smaller reference
        /// and larger UI; each axis is floored at MinScalingReferenceResolution.
        /// </summary>
        private static ScalingSettings GetDashboardScaling() {
            var scaling = new ScalingSettings();

            var platformType = ScalingUtils.GetScalingPlatform();

            var userScaling = LocalUserSettings?.Invoke()?.ScalingModifier
                              ?? ScalingModifier.M;
            var userScalingMultiplier = ScalingConstants.UserScaling[userScaling];

            var scalingStrategy = ScalingConstants.DefaultScalings[platformType];
            // A non-positive DPI forces the Expand branch, which also keeps the DPI branch from
            // dividing by it.
            if (scalingStrategy == ScalingUtils.ScalingStrategy.Expand || Platform.Dpi <= 0) {
                scaling.ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                var defaultResolution = ScalingConstants.DefaultResolutions[platformType];
                var maxReferenceResolution = new Vector2Int((int)(defaultResolution.x / userScalingMultiplier), (int)(defaultResolution.y / userScalingMultiplier));
                scaling.ReferenceResolution = new Vector2Int(
                    Mathf.Max(ScalingConstants.MinScalingReferenceResolution.x,
                        maxReferenceResolution.x),
                    Mathf.Max(ScalingConstants.MinScalingReferenceResolution.y,
                        maxReferenceResolution.y)
                );
            } else if (scalingStrategy == ScalingUtils.ScalingStrategy.DPI) {
                // The DPI branch scales the large tile height by the screen's shorter physical
                // side (native pixels divided by DPI) over the platform's DefaultDPIs value
                // divided by 2.54, so a physically larger screen gets a larger reference.
                var nativeSmallerDimension = Mathf.Min(Platform.NativeScreenResolution.x, Platform.NativeScreenResolution.y);
                var uiHeightInInches = Measures.Tiles.LargeTileSize.y;
                var defaultDpi = ScalingConstants.DefaultDPIs[platformType] / 2.54f;
                var currentPhysicalSizeInches = nativeSmallerDimension / Platform.Dpi;
                var uiHeightPxInExpectedPhysicalSize = uiHeightInInches / defaultDpi * currentPhysicalSizeInches;

                scaling.ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

                // The single truncated value is used for both axes, giving a square reference
                // before the per-axis floor.
                var maxReferenceResolution = (int)(uiHeightPxInExpectedPhysicalSize / userScalingMultiplier);
                scaling.ReferenceResolution = new Vector2Int(
                    Mathf.Max(ScalingConstants.MinScalingReferenceResolution.x,
                        maxReferenceResolution),
                    Mathf.Max(ScalingConstants.MinScalingReferenceResolution.y,
                        maxReferenceResolution)
                );
            }
            return scaling;
        }

        /// <summary>
        /// Same two-branch scheme as the dashboard, but divided by a training multiplier and
        /// floored at the larger training minimum; BigPC 2560x1440 with multiplier 2 gives
        /// 1280x720, raised to 1300x720. A non-null forceCustomMultiplier replaces the stored
        /// customization, and the result is only returned, not stored in TrainingScaling.
        /// </summary>
        public static ScalingSettings GetTrainingScaling(float? forceCustomMultiplier = null) {
            var scaling = new ScalingSettings();

            var platformType = ScalingUtils.GetScalingPlatform();

            // forceCustomMultiplier takes precedence; otherwise the remote per-platform value is
            // used.
            var screenMultiplier = forceCustomMultiplier ?? GetTrainingScreenMultiplier();

            var scalingStrategy = ScalingConstants.DefaultScalings[platformType];
            if (scalingStrategy == ScalingUtils.ScalingStrategy.Expand || Platform.Dpi <= 0) {
                scaling.ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
                var defaultResolution = ScalingConstants.DefaultResolutions[platformType];
                var maxReferenceResolution = new Vector2Int((int)(defaultResolution.x / screenMultiplier), (int)(defaultResolution.y / screenMultiplier));
                scaling.ReferenceResolution = new Vector2Int(
                    Mathf.Max(ScalingConstants.MinTrainingScalingReferenceResolution.x,
                        maxReferenceResolution.x),
                    Mathf.Max(ScalingConstants.MinTrainingScalingReferenceResolution.y,
                        maxReferenceResolution.y)
                );
            } else if (scalingStrategy == ScalingUtils.ScalingStrategy.DPI) {
                var nativeSmallerDimension = Mathf.Min(Platform.NativeScreenResolution.x, Platform.NativeScreenResolution.y);
                var uiHeightInInches = Measures.Tiles.LargeTileSize.y;
                var defaultDpi = ScalingConstants.DefaultDPIs[platformType] / 2.54f;
                var currentPhysicalSizeInches = nativeSmallerDimension / Platform.Dpi;
                var uiHeightPxInExpectedPhysicalSize = uiHeightInInches / defaultDpi * currentPhysicalSizeInches;

                scaling.ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand;

                var maxReferenceResolution = (int)(uiHeightPxInExpectedPhysicalSize / screenMultiplier);
                scaling.ReferenceResolution = new Vector2Int(
                    Mathf.Max(ScalingConstants.MinTrainingScalingReferenceResolution.x,
                        maxReferenceResolution),
                    Mathf.Max(ScalingConstants.MinTrainingScalingReferenceResolution.y,
                        maxReferenceResolution)
                );
            }

            return scaling;
        }

        /// <summary>
        /// A square reference of DefaultHeight on both axes, using Expand with MatchWidthOrHeight
        /// left at 0.
        /// </summary>
        private static ScalingSettings GetLegacyScaling() {
            return new ScalingSettings {
                ScreenMatchMode = CanvasScaler.ScreenMatchMode.Expand,
                ReferenceResolution = new((int)UIUtils.DefaultHeight, (int)UIUtils.DefaultHeight)
            };
        }

        /// <summary>
        /// Looks up the remote customization under the current platform's tag; missing settings, a
        /// missing dictionary or a missing tag all give 1.
        /// </summary>
        private static float GetTrainingScreenMultiplier() {
            var platformTag = Platform.RuntimePlatform.ToPlatformTag();
            var customizations = RemoteUserSettings?.Invoke()?.RideScreenCustomization;
            if (customizations != null) {
                return customizations.TryGetValue(platformTag, out var customization)
                    ? customization.RideScreenScalingMultiplier
                    : 1f;
            }
            return 1f;
        }
        
        /// <summary>
        /// Logs scaling only when screen resolution or either reference resolution changed, and at
        /// most once per MinLogDelay seconds of Time.time.
        /// </summary>
        private static class ScalerAnalyticsHelper {
            private const float MinLogDelay = 0.1f;
            /// <summary>
            /// These start at zero, so the first update counts as a change unless every value is
            /// zero.
            /// </summary>
            private static float lastUpdateSent;
            private static Vector2 lastScreenResolution;
            private static Vector2Int lastDashboardScaling;
            private static Vector2Int lastTrainingScaling;

            public static void OnScalingUpdate() {
                var screenResolution = Platform.ScreenResolution;
                var newDashboardScaling = DashboardScaling.ReferenceResolution;
                var newTrainingScaling = TrainingScaling.ReferenceResolution;

                var scalingUpdated = lastScreenResolution != screenResolution
                                     || lastDashboardScaling != newDashboardScaling
                                     || lastTrainingScaling != newTrainingScaling;
                if (!scalingUpdated) return;

                // The new values are stored before the delay check, so an update inside the delay
                // is recorded but not logged unless a later change arrives.
                lastScreenResolution = screenResolution;
                lastDashboardScaling = newDashboardScaling;
                lastTrainingScaling = newTrainingScaling;

                // With lastUpdateSent starting at 0, an update before Time.time reaches 0.1 is not
                // logged.
                if (Time.time - lastUpdateSent < MinLogDelay) return;

                SendLog();
            }

            public static void SendLog() {
                lastUpdateSent = Time.time;

                // Pixels divided by DPI give inches, times 25.4 gives millimetres; 1920 px at 96
                // DPI is 508 mm.
                var screenResolutionInMm = lastScreenResolution / Platform.Dpi * 25.4f;

                // The named placeholders are filled in order by the five arguments that follow.
                Log.Info("Scaling update:\n" +
                         "Screen: {ScreenSizePx}@{Dpi}DPI, approx. {ScreenSizeMm}mm\n" +
                         "Dashboard scaling {Dashboard}, Training scaling {Training}",
                    lastScreenResolution, Platform.Dpi, screenResolutionInMm,
                    lastDashboardScaling, lastTrainingScaling);
            }
        }
    }

    /// <summary>
    /// Every ScalingPlatformType member has an entry in each per-platform dictionary, so the
    /// lookups in Scaler find a key for any platform GetScalingPlatform returns.
    /// </summary>
    public static class ScalingConstants
    {
        /// <summary>
        /// Expression-bodied, so each access returns a new value.
        /// </summary>
        public static Vector2Int MinScalingReferenceResolution => new(1040, 570);
        public static Vector2Int MinTrainingScalingReferenceResolution => new(1300, 670);

        /// <summary>
        /// Values divide the default resolution: XL 1.3 turns 1920x1080 into 1476x830, and XS 0.72
        /// turns it into 2666x1500.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<ScalingModifier, float> UserScaling = new() {
            { ScalingModifier.XS, 0.72f },
            { ScalingModifier.S, 0.85f },
            { ScalingModifier.M, 1.0f },
            { ScalingModifier.L, 1.15f },
            { ScalingModifier.XL, 1.3f },
        };
        public static readonly System.Collections.Generic.Dictionary<ScalingUtils.ScalingPlatformType, ScalingUtils.ScalingStrategy> DefaultScalings = new() {
            { ScalingUtils.ScalingPlatformType.Phone, ScalingUtils.ScalingStrategy.DPI },
            { ScalingUtils.ScalingPlatformType.Tablet, ScalingUtils.ScalingStrategy.DPI },
            { ScalingUtils.ScalingPlatformType.TV, ScalingUtils.ScalingStrategy.Expand },
            { ScalingUtils.ScalingPlatformType.SmallPC, ScalingUtils.ScalingStrategy.Expand },
            { ScalingUtils.ScalingPlatformType.BigPC, ScalingUtils.ScalingStrategy.Expand },
        };
        public static readonly System.Collections.Generic.Dictionary<ScalingUtils.ScalingPlatformType, Vector2Int> DefaultResolutions = new() {
            { ScalingUtils.ScalingPlatformType.Phone, new Vector2Int(1600, 900) },
            { ScalingUtils.ScalingPlatformType.Tablet, new Vector2Int(1920, 1080) },
            { ScalingUtils.ScalingPlatformType.TV, new Vector2Int(2560, 1440) },
            { ScalingUtils.ScalingPlatformType.SmallPC, new Vector2Int(1920, 1080) },
            { ScalingUtils.ScalingPlatformType.BigPC, new Vector2Int(2560, 1440) },
        };
        public static readonly System.Collections.Generic.Dictionary<ScalingUtils.ScalingPlatformType, float> DefaultDPIs = new() {
            { ScalingUtils.ScalingPlatformType.Phone, 4f },
            { ScalingUtils.ScalingPlatformType.Tablet, 6f },
            { ScalingUtils.ScalingPlatformType.TV, 10f },
            { ScalingUtils.ScalingPlatformType.SmallPC, 8f },
            { ScalingUtils.ScalingPlatformType.BigPC, 10f },
        };
    }

    public static class ScalingUtils {
        public enum ScalingPlatformType
        {
            Phone,          // small, physical screen size matters
            Tablet,         // medium, physical screen size matters
            SmallPC,        // medium, screen ratio matters
            BigPC,          // large, screen ratio matters
            TV,             // extra large, screen ratio matters
        }

        public enum ScalingStrategy
        {
            DPI,
            Expand,
        }

        /// <summary>
        /// Checks run in order and the first match wins, so a tvOS device is TV regardless of later
        /// flags, and anything unmatched counts as SmallPC.
        /// </summary>
        public static ScalingPlatformType GetScalingPlatform() {
            if (Platform.IsTvOs)
                return ScalingPlatformType.TV;
            if (Platform.IsPhone)
                return ScalingPlatformType.Phone;
            if (Platform.IsTablet)
                return ScalingPlatformType.Tablet;
            if (Platform.IsBigDesktop)
                return ScalingPlatformType.BigPC;

            return ScalingPlatformType.SmallPC;
        }
    }
}
