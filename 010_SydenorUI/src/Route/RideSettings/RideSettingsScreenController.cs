/*
 * Backs the ride settings screen for one route. Set loads a RideSettings object from remote and
 * local user settings plus the route's chosen virtual partners, and the screen's toggles and
 * steppers change that object and write it straight back through SaveUserSettings. Messages about
 * remote, local or virtual-partner changes made elsewhere patch the matching fields and refresh
 * the screen. Awake must run before Set, and Set before the other actions, since those actions
 * read the services, screen and RideSettings that these two create. StartRide saves, closes the
 * top screen and hands off to the training start component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Route.PacePartner;
using Sydenor.Backend.Training.Riders.VirtualPartner;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.RideSettings;
using Sydenor.UI.UIToolkit.RideSettings.PacePartners;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Route.RideSettings
{
    public class RideSettingsScreenController :
        UitkScreenController,
        IHandle<SelectedVirtualPartnersUpdatedMessage>,
        IHandle<UserSettingsRemoteChangedMessage>,
        IHandle<UserSettingsLocalChangedMessage>
    {
        private IUserSettingsManager userSettingsManager;
        private IVirtualPartnerManager virtualPartnerManager;

        private TrainingStartControlComponent startTrainingComponent;
        private PacePartnersDefaultSettingProvider pacePartnersDefaultSettingProvider;

        private RideSettingsScreen screen;

        public RideSettings RideSettings { get; private set; }
        /// <summary>
        /// Set by Set; when true it suppresses the reality-level warning, whatever level is chosen.
        /// </summary>
        private bool openedAsLongTermChallengeStage;

        public bool ShouldShowRealityLevelWarning => !RideSettings.IsDefaultRealityLevel && !openedAsLongTermChallengeStage;

        /// <summary>
        /// screen ends up null if baseScreen is not a RideSettingsScreen, and every Refresh call
        /// below depends on it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            screen = baseScreen as RideSettingsScreen;
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            virtualPartnerManager = IoC.Get<IVirtualPartnerManager>();
            startTrainingComponent = new TrainingStartControlComponent();
            pacePartnersDefaultSettingProvider = IoC.Get<PacePartnersDefaultSettingProvider>();
        }

        /// <summary>
        /// Builds a fresh snapshot. Route facts come from data, ghost riders and personal-record
        /// comparison come from local settings, virtual partners are those chosen for this route,
        /// and everything else comes from remote settings. Null pace-partner lists become empty
        /// arrays.
        /// </summary>
        public void Set(RouteButtonsViewModel data, bool asLongTermChallenge = false)
        {
            var remote = userSettingsManager.GetRemoteSettings();

            var local = userSettingsManager.GetLocalSettings();
            
            RideSettings = new RideSettings
            {
                RouteId = data.Id,
                IsArRoute = data.IsArRoute,
                IsVideoRoute = data.IsVideoRoute,
                PersonalRecord = data.PersonalRecord,
                GhostRidersCount = local.GhostRiderCount,
                RealityLevel = remote.RealityLevel,
                PersonalRecordComparisonEnabled = local.PersonalBestVirtualRider,
                VirtualPartners = virtualPartnerManager.LoadChosenVirtualPartners(data.Id),
                DraftingEnabled = remote.DraftingEnabled,
                AutopauseEnabled = remote.RouteAutoPause,
                RouteSegmentsEnabled = remote.RouteSegmentsEnabled,
                WarmupCooldownEnabled = remote.WarmupCooldownEnabled,
                PacePartners = remote.PacePartners ?? Array.Empty<(int routeId, float relativePosition)>(),
                AdaptivePacePartners = remote.AdaptivePacePartners ?? Array.Empty<int>(),
            };

            openedAsLongTermChallengeStage = asLongTermChallenge;
            
            // The start component gets the route data now, so StartRide later needs no arguments.
            startTrainingComponent.Init(data, openedAsLongTermChallengeStage);
            
            screen.Refresh();
        }

        /// <summary>
        /// Each toggle writes one field and persists at once; unlike the steppers, toggles do not
        /// call screen.Refresh.
        /// </summary>
        public void TogglePersonalRecordComparison(bool enable)
        {
            RideSettings.PersonalRecordComparisonEnabled = enable;
            SaveUserSettings();
        }

        public void ToggleDrafting(bool enable)
        {
            RideSettings.DraftingEnabled = enable;
            SaveUserSettings();
        }

        public void ToggleAutopause(bool enable)
        {
            RideSettings.AutopauseEnabled = enable;
            SaveUserSettings();
        }

        public void ToggleRouteSegments(bool enable)
        {
            RideSettings.RouteSegmentsEnabled = enable;
            SaveUserSettings();
        }
        
        public void ToggleWarmupCooldown(bool enable)
        {
            RideSettings.WarmupCooldownEnabled = enable;
            SaveUserSettings();
        }

        /// <summary>
        /// Steps through the fixed GhostRiderCountValues list instead of adding 1; the clamp keeps
        /// the last value when the current one is already last.
        /// </summary>
        public void IncreaseGhostRidersCount()
        {
            var index = UserSettingsDataLocal.GhostRiderCountValues.IndexOf(RideSettings.GhostRidersCount);
            index++;
            index = Math.Clamp(index, 0, UserSettingsDataLocal.GhostRiderCountValues.Length - 1);
            RideSettings.GhostRidersCount = UserSettingsDataLocal.GhostRiderCountValues[index];
            screen.Refresh();
            SaveUserSettings();
        }

        public void DecreaseGhostRidersCount()
        {
            var index = UserSettingsDataLocal.GhostRiderCountValues.IndexOf(RideSettings.GhostRidersCount);
            // At index 0 the decrement gives -1, which the clamp turns back into 0, so the first
            // value stays.
            index--;
            index = Math.Clamp(index, 0, UserSettingsDataLocal.GhostRiderCountValues.Length - 1);
            RideSettings.GhostRidersCount = UserSettingsDataLocal.GhostRiderCountValues[index];
            screen.Refresh();
            SaveUserSettings();
        }

        /// <summary>
        /// Uses the same clamped stepping over RealityLevels as the ghost-rider count.
        /// </summary>
        public void IncreaseRealityLevel()
        {
            var index = UserSettingsDataRemote.RealityLevels.IndexOf(RideSettings.RealityLevel);
            index++;
            index = Math.Clamp(index, 0, UserSettingsDataRemote.RealityLevels.Length - 1);
            RideSettings.RealityLevel = UserSettingsDataRemote.RealityLevels[index];
            screen.Refresh();
            SaveUserSettings();
        }

        public void DecreaseRealityLevel()
        {
            var index = UserSettingsDataRemote.RealityLevels.IndexOf(RideSettings.RealityLevel);
            index--;
            index = Math.Clamp(index, 0, UserSettingsDataRemote.RealityLevels.Length - 1);
            RideSettings.RealityLevel = UserSettingsDataRemote.RealityLevels[index];
            screen.Refresh();
            SaveUserSettings();
        }

        public void ShowRidePartnersScreen()
        {
            var ridePartnerManagementScreen = Screens.Create<RidePartnerManagementScreen>();
            ridePartnerManagementScreen.Init(RideSettings.RouteId, false, null);
            // Refreshes this screen when the partner screen closes, so any partner changes made
            // there appear here.
            ridePartnerManagementScreen.OnCloseAction += screen.Refresh;
            Screens.Push(ridePartnerManagementScreen);
        }

        public void StartRide()
        {
            // Saves before the screen is popped; training then starts through the component
            // without being awaited.
            SaveUserSettings();
            Screens.Pop(Screens.TopScreen);
            startTrainingComponent.StartTraining()
                                  .AsyncCall();
        }

        public void ShowHelpScreen()
        {
            Screens.Push(UitkScreensManager.Instance.InstantiateScreen<RideSettingsHelpScreen>());
        }

        /// <summary>
        /// Restores defaults: fixed values for reality level and the toggles, provider values for
        /// ghost riders and pace partners. Does nothing if Set has not run.
        /// </summary>
        public void Reset()
        {
            if (RideSettings == null) return;
            RideSettings.RealityLevel = 1f;
            RideSettings.GhostRidersCount = pacePartnersDefaultSettingProvider.GetResetGhostRidersCount();
            RideSettings.VirtualPartners = new();
            RideSettings.PersonalRecordComparisonEnabled = false;
            RideSettings.AutopauseEnabled = true;
            RideSettings.DraftingEnabled = true;
            RideSettings.RouteSegmentsEnabled = true;
            RideSettings.WarmupCooldownEnabled = false;

            RideSettings.PacePartners = pacePartnersDefaultSettingProvider.GetDefaultPacePartners();
            RideSettings.AdaptivePacePartners = pacePartnersDefaultSettingProvider.GetResetAdaptivePacePartners();
            SaveUserSettings();
            // Stores an empty partner list for this route so the persisted choice matches the
            // cleared in-memory list.
            virtualPartnerManager.SaveChosenVirtualPartners(RideSettings.RouteId, new List<Backend.Route.VirtualPartner.VirtualPartnerData>());
            
            screen.Refresh();
        }

        /// <summary>
        /// Splits RideSettings between local data (ghost riders, personal-record comparison) and
        /// remote data (the rest). Virtual partners belong to neither and are saved only through
        /// the virtual partner manager.
        /// </summary>
        private void SaveUserSettings()
        {
            if (RideSettings == null) return;
            
            userSettingsManager.SaveLocalSettings(data =>
            {
                data.GhostRiderCount = RideSettings.GhostRidersCount;
                data.PersonalBestVirtualRider = RideSettings.PersonalRecordComparisonEnabled;
            });
            
            userSettingsManager.SaveRemoteSettings(data =>
            {
                data.RealityLevel = RideSettings.RealityLevel;
                data.DraftingEnabled = RideSettings.DraftingEnabled;
                data.RouteAutoPause = RideSettings.AutopauseEnabled;
                data.WarmupCooldownEnabled = RideSettings.WarmupCooldownEnabled;
                data.RouteSegmentsEnabled = RideSettings.RouteSegmentsEnabled;
                data.PacePartners = RideSettings.PacePartners;
                data.AdaptivePacePartners = RideSettings.AdaptivePacePartners;
            });
        }

        /// <summary>
        /// A remote change made elsewhere updates only the pace-partner lists here, with null lists
        /// again becoming empty arrays; other on-screen values are kept.
        /// </summary>
        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            if (IsDestroyed) return;

            RideSettings.PacePartners = message.Data.PacePartners ?? Array.Empty<(int routeId, float relativePosition)>();
            RideSettings.AdaptivePacePartners = message.Data.AdaptivePacePartners ?? Array.Empty<int>();
            screen.Refresh();
        }

        /// <summary>
        /// Only the personal-record comparison flag is taken from a local change.
        /// </summary>
        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            if (IsDestroyed) return;

            RideSettings.PersonalRecordComparisonEnabled = message.Data.PersonalBestVirtualRider;
            screen.Refresh();
        }

        void IHandle<SelectedVirtualPartnersUpdatedMessage>.Handle(SelectedVirtualPartnersUpdatedMessage message)
        {
            // Updates for other routes are ignored.
            if (message.TargetRouteId != RideSettings.RouteId || IsDestroyed) return;

            // ToList copies the partners into a new list held by RideSettings.
            RideSettings.VirtualPartners = message.SelectedPartners.ToList();
            screen.Refresh();
        }
    }
}
