/*
 * Reads and writes ride-screen customization held in the user's remote settings, keyed first by
 * platform tag and then by RideScreenVariant. The Customization property looks up the current
 * platform's entry and creates and saves a default when it is missing; GetSpecificCustomization
 * does the same one level down for a variant. Each setter fetches the widget object, lets the
 * caller change it through changeAction, then SaveRideVariantSettings writes the variant back
 * through SaveRemoteSettings. Nothing is cached here: each call reads the remote settings again.
 * If the remote settings are null, a new RideScreenCustomization is returned and not saved.
 */
using System;
using NLog;
using PeldaRia.Common;
using PeldaRia.Logging;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Customization
{
    public class RideScreenCustomizationManager : IRideScreenCustomizationManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IUserSettingsManager userSettingsManager;

        public RideScreenCustomizationManager(IUserSettingsManager userSettingsManager)
        {
            // A null settings manager is rejected here, so every method can call it.
            this.userSettingsManager = userSettingsManager ?? 
                                       throw new ArgumentNullException(nameof(userSettingsManager));
        }
        
        /// <summary>
        /// Recomputed on each use from the current runtime platform.
        /// </summary>
        private static string PlatformTag => Platform.RuntimePlatform.ToPlatformTag();

        /// <summary>
        /// Three outcomes: null remote settings give an unsaved empty customization; a missing
        /// platform entry gives a new default that is also saved under the tag; otherwise the
        /// stored entry is returned.
        /// </summary>
        private RideScreenCustomization Customization
        {
            get
            {
                if (userSettingsManager == null)
                {
                    Log.Warn("RideScreenCustomization - UserSettingsManager is null.");
                    return new RideScreenCustomization();
                }

                var remoteSettings = userSettingsManager.GetRemoteSettings();
                if (remoteSettings == null)
                {
                    Log.Warn("RideScreenCustomization - Remote settings are null.");
                    return new RideScreenCustomization();
                }

                // Example: on Android with no "android" entry, CreateDefault runs and the result
                // is saved under "android".
                if (!remoteSettings.RideScreenCustomization.TryGetValue(PlatformTag, out var customization))
                {
                    customization = RideScreenCustomization.CreateDefault();

                    userSettingsManager.SaveRemoteSettings(s =>
                    {
                        s.RideScreenCustomization[PlatformTag] = customization;
                    });
                }

                return customization;
            }
        }

        public float GetScale() => Customization.RideScreenScalingMultiplier;

        public bool GetJustRideUIVisibility() => Customization.JustRideUIVisibility;
        public NearbyRidersWidgetCustomization GetNearbyRidersWidget(RideScreenVariant variant) =>
            GetSpecificCustomization(variant).NearbyRidersWidget;

        public RiderLabelsCustomization GetRiderLabels(RideScreenVariant variant) => 
            GetSpecificCustomization(variant).RiderLabels;

        public MainWidgetCustomization GetMainWidget(RideScreenVariant variant) => 
            GetSpecificCustomization(variant).MainWidget;

        public ClimbWidgetCustomization GetClimbWidget(RideScreenVariant variant) => 
            GetSpecificCustomization(variant).ClimbWidget;

        public PauseButtonWidgetCustomization GetPauseButtonWidget(RideScreenVariant variant) =>
            GetSpecificCustomization(variant).PauseButtonWidget;

        /// <summary>
        /// Writes straight into the platform entry in the saved settings, so that entry must
        /// already exist there, as a prior read through Customization ensures; a missing key makes
        /// the dictionary lookup throw.
        /// </summary>
        public void SetScale(float scale)
        {
            userSettingsManager.SaveRemoteSettings(s =>
            {
                s.RideScreenCustomization[PlatformTag].RideScreenScalingMultiplier = scale;
            });
        }

        public void SetJustRideUIVisibility(bool visibility)
        {
            userSettingsManager.SaveRemoteSettings(s =>
            {
                s.RideScreenCustomization[PlatformTag].JustRideUIVisibility = visibility;
            });
        }

        /// <summary>
        /// Same pattern for every widget setter: fetching through GetSpecificCustomization also
        /// creates and saves the variant default if missing, changeAction edits that object, and
        /// SaveRideVariantSettings stores it under the variant.
        /// </summary>
        public void SetNearbyRidersWidget(RideScreenVariant variant, Action<NearbyRidersWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).NearbyRidersWidget;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x =>
            {
                x.NearbyRidersWidget = customization;
            });
        }

        public void SetRiderLabels(RideScreenVariant variant, Action<RiderLabelsCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).RiderLabels;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x =>
            {
                x.RiderLabels = customization;
            });
        }

        public void SetMainWidget(RideScreenVariant variant, Action<MainWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).MainWidget;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x =>
            {
                x.MainWidget = customization;
            });
        }

        public void SetClimbWidget(RideScreenVariant variant, Action<ClimbWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).ClimbWidget;

            changeAction(customization);

            SaveRideVariantSettings(variant, x =>
            {
                x.ClimbWidget = customization;
            });
        }

        public void SetPauseButtonWidget(RideScreenVariant variant, Action<PauseButtonWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).PauseButtonWidget;

            changeAction(customization);

            SaveRideVariantSettings(variant, x =>
            {
                x.PauseButtonWidget = customization;
            });
        }

        public RouteClimbsWidgetCustomization GetRouteClimbsWidget(RideScreenVariant variant)
            => GetSpecificCustomization(variant).RouteClimbsWidget;
        
        public void SetRouteClimbsWidget(RideScreenVariant variant, Action<RouteClimbsWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).RouteClimbsWidget;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x =>
            {
                x.RouteClimbsWidget = customization;
            });
        }

        public FocusModeScreenCustomization GetFocusModeScreenWidget(RideScreenVariant variant) =>
            GetSpecificCustomization(variant).FocusModeScreenWidget;
        
        public void SetFocusModeScreenWidget(RideScreenVariant variant, Action<FocusModeScreenCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).FocusModeScreenWidget;

            changeAction(customization);
            // An edit that breaks the counts, e.g. leaving two extended indicators, is thrown
            // away: the whole widget is reset to defaults, so stored focus-mode settings always
            // hold three and five entries.
            if (!customization.IsValid)
            {
                customization.SetDefaultValues();
            }

            SaveRideVariantSettings(variant, x => x.FocusModeScreenWidget = customization);
        }

        public DraftingWidgetCustomization GetDraftingWidget(RideScreenVariant variant) => 
            GetSpecificCustomization(variant).DraftingWidget;

        public void SetDraftingWidget(RideScreenVariant variant, Action<DraftingWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).DraftingWidget;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x => x.DraftingWidget = customization);
        }

        public WorkoutProgressWidgetCustomization GetWorkoutProgressWidget(RideScreenVariant variant) =>
            GetSpecificCustomization(variant).WorkoutProgressWidget;

        public void SetWorkoutProgressWidget(RideScreenVariant variant, Action<WorkoutProgressWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).WorkoutProgressWidget;
            
            changeAction(customization);
            
            SaveRideVariantSettings(variant, x => x.WorkoutProgressWidget = customization);
        }

        public InRideInstructionsWidgetCustomization GetInRideInstructionsWidget(RideScreenVariant variant) =>
            GetSpecificCustomization(variant).InRideInstructionsWidget;

        public void SetInRideInstructionsWidget(RideScreenVariant variant, Action<InRideInstructionsWidgetCustomization> changeAction)
        {
            var customization = GetSpecificCustomization(variant).InRideInstructionsWidget;

            changeAction(customization);

            SaveRideVariantSettings(variant, x => x.InRideInstructionsWidget = customization);
        }

        /// <summary>
        /// The save writes into the platform entry; the Customization read just above has already
        /// created and saved it if missing, so that entry exists.
        /// </summary>
        private RideVariantScreenCustomization GetSpecificCustomization(RideScreenVariant variant)
        {
            if (!Customization.RideVariantSettings.TryGetValue(variant, out var specificCustomization))
            {
                specificCustomization = RideVariantScreenCustomization.CreateDefault(variant);

                userSettingsManager.SaveRemoteSettings(s =>
                {
                    s.RideScreenCustomization[PlatformTag].RideVariantSettings[variant] = specificCustomization;
                });
            }

            return specificCustomization;
        }

        /// <summary>
        /// Reads the variant again, applies the change to it, and saves the whole variant object
        /// under platform and variant. Setters pass in the widget object they edited earlier, so
        /// the change assigns that widget onto the freshly read variant.
        /// </summary>
        private void SaveRideVariantSettings(RideScreenVariant variant, Action<RideVariantScreenCustomization> variantSettings)
        {
            if (!Customization.RideVariantSettings.TryGetValue(variant, out var specificCustomization))
            {
                // A default is made here when the variant is absent; it is stored only by the save
                // below.
                specificCustomization = RideVariantScreenCustomization.CreateDefault(variant);
            }
            variantSettings(specificCustomization);
            
            userSettingsManager.SaveRemoteSettings(s =>
            {
                s.RideScreenCustomization[PlatformTag].RideVariantSettings[variant] = specificCustomization;
            });
        }
    }
}
