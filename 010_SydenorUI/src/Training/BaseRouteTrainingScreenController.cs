/*
 * Base controller for route training screens. It wires the lap input, sets up video, AR and map
 * views, and keeps the panorama camera mask in sync each frame. It also retries teleporting to
 * another rider, builds the multiplayer network settings, and reacts to network disconnects. Awake
 * resolves the server time, updater and app-state services from IoC before Initialize and the
 * Init* overrides run. The update flow closes the screen and then hands off to the desktop updater
 * or a platform store. The level-up snapshot is composed from an AR screenshot and uploaded
 * without awaiting the upload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

using MPCommon.Model;
using Newtonsoft.Json;
using NLog;
using Sydenor.Backend;
using static Sydenor.Backend.Career.CareerManager;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Common;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Snapshots;
using Sydenor.Backend.Snapshots.Model;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Updater;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.Update;
using Sydenor.UI.Utils;
using Sydenor.UI.Video;
using Sydenor.UI.Workout.Dialogs.FtpTestPromo;
using PeldaRia.AR;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.UI.Components;
using PeldaRia.Utils.Threading;
using PeldaRia.Video.SXPlayer;
using UnityEngine;

namespace Sydenor.UI.Training
{
    public abstract class BaseRouteTrainingScreenController : BaseTrainingScreenController
    {
        /// <summary>
        /// Together with the interval below, a failed teleport makes 15 calls with a 0.2 s wait
        /// after each, so it gives up after about 3 seconds.
        /// </summary>
        private const int MaxTeleportAttempts = 15;
        private const float TeleportAttemptInterval = 0.2f;
        private AppVersionManager updater;
        protected IServerDateTimeProvider serverTimeSync;
        
        protected NetworkControllerWatch networkController;

        private int teleportAttempts;

        /// <summary>
        /// Starts at MinValue so the first network disconnect always passes the 30-second throttle
        /// in NetworkController_ConnectionStateChanged.
        /// </summary>
        private DateTime lastNetworkDisconnectedTime = DateTime.MinValue;

        /// <summary>
        /// Subclasses implement this, and it runs whenever InputController raises CreateLap.
        /// </summary>
        protected abstract void HandleCreateLap();

        protected bool IsMultiLap => settings.IsMultiLap();
        public bool IsCompetitiveMode => settings.IsCompetitiveMode();

        /// <summary>
        /// Subclasses override this to suppress the level-up snapshot while a warm-up or cool-down
        /// runs.
        /// </summary>
        public virtual bool IsWarmUpOrCoolDownActive => false;

        protected override void TryAddInputControllerListeners()
        {
            base.TryAddInputControllerListeners();

            var controller = InputController.Instance;

            // Prevent double-assigning handler
            controller.CreateLap -= HandleCreateLap;
            controller.CreateLap += HandleCreateLap;
        }

        public override void OnClose()
        {
            base.OnClose();
            var controller = InputController.Instance;
            // Unsubscribes the handler added in TryAddInputControllerListeners so the shared
            // InputController singleton no longer calls this closed screen.
            controller.CreateLap -= HandleCreateLap;
        }


        public TrainingViewMode ViewMode { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            serverTimeSync = IoC.Get<IServerDateTimeProvider>();
            updater = IoC.Get<AppVersionManager>();
            signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();
        }

        public override void Initialize(TrainingScreenSettings settingsToSet, CancellationToken ct, Action<TrainingPreparedResult, UIToolkit.Training.TrainingScreen> prepareFinished)
        {
            base.Initialize(settingsToSet, ct, prepareFinished);

            // During a performance test, an AvrPlayerApp video player is forced to constant high
            // quality instead of its adaptive mode.
            if (IsPerformanceTestActive)
            {
                if (video != null && video.VideoPlayer is AvrPlayerApp avrPlayer)
                {
                    avrPlayer.UpdateQualityMode = AvrPlayerUpdateQualityMode.ConstantlyHigh;
                }
            }
        }

        /// <summary>
        /// Coroutine that calls teleportAction until it returns Success or the attempt limit is
        /// reached. The optional toast callback gets the success result, or the last failed result
        /// once all attempts are used. A null action logs an error and never calls the toast.
        /// </summary>
        protected IEnumerator TryTeleportToUser(string firebaseUid, Func<string, TeleportResult> teleportAction, Action<TeleportResult> teleportOutputToast = null)
        {
            if(teleportAction == null)
            {
                Log.Error("Teleport action is null.");
                yield break;
            }
            
            // Reset on each run, so the attempt count logged below covers only this call.
            teleportAttempts = 0;
            var teleportOutput = TeleportResult.UnknownFailure;

            while(teleportAttempts < MaxTeleportAttempts)
            {
                teleportOutput = teleportAction.Invoke(firebaseUid);
                
                if(teleportOutput == TeleportResult.Success)
                {
                    teleportOutputToast?.Invoke(teleportOutput);
                    yield break;
                }
                    

                ++teleportAttempts;
                // The wait also runs after the final failed attempt, before the warning is logged.
                yield return new WaitForSeconds(TeleportAttemptInterval);
            }

            Log.Warn("Teleport to user failed! [Attempts: {Attempts}]", teleportAttempts);
            teleportOutputToast?.Invoke(teleportOutput);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because the network controller is only present if one was assigned.
            networkController?.Dispose();
        }

        protected override void InitVideo()
        {
            base.InitVideo();

            if (video != null)
            {
                SetViewMode(TrainingViewMode.Video);

                if (IsMultiLap)
                {
                    // Multi-lap setup needs EventData, because the lap count comes from it and the
                    // lap length from the route overview.
                    video.SetMultiLap(settings.EventData.Laps, settings.Route.RouteOverview.LapDistanceMeters);
                }
            }
        }

        protected override void InitAR()
        {
            base.InitAR();

            if (trainingARController != null)
            {
                trainingARController.ActivityTrainingType = settings.ActivityTrainingType;
                
                // Online race mode is on only for an event that is not a group ride. The group
                // leader comes from the group ride, or else from event data that is an
                // EventGroupRideDetail.
                trainingARController.OnlineRaceMode = settings.EventData is not null && settings.GroupRide is null;
                trainingARController.GroupLeaderFirebaseUid = settings.GroupRide?.LeaderId ?? (settings.EventData as EventGroupRideDetail)?.LeaderId;

                if (settings.EventData is null)
                {
                    // Idle animations are locked for free rides with no event attached.
                    trainingARController.LockIdleAnimations = true;
                }

                if (IsMultiLap)
                {
                    trainingARController.SetMultiLap(settings.EventData.Laps, settings.Route.RouteOverview.LapDistanceMeters);
                }
            }
        }

        protected override void InitMap()
        {
            base.InitMap();

            SetViewMode(TrainingViewMode.Map);
        }

        protected override void Update()
        {
            base.Update();

            // Runs every frame so the video camera follows panorama selection as soon as it
            // changes.
            CheckPanoramaViewMode();
        }

        /// <summary>
        /// The client app id joins the platform name and the app version with "//". Forced avatar
        /// presets prefer the event's values over the group ride's.
        /// </summary>
        protected NetworkControllerSetting GetNetworkControllerSettings(MultiplayerServerInfo serverInfo)
        {
            return new NetworkControllerSetting
            {
                Trajectory = trajectory,
                RouteMaxSpeed = brakingController,
                RouteId = RouteData.Id,
                MpClientAppId = PlatformMethods.GetPlatform() + "//" + Application.version,
                MpEndPointUrl = serverInfo.ConnectionString,
                TrainingSessionId = settings.SessionId.ToString(),
                ForceMalePresetId = settings.EventData?.ForcePresetMaleId ?? settings.GroupRide?.ForcePresetMaleId,
                ForceFemalePresetId = settings.EventData?.ForcePresetFemaleId ?? settings.GroupRide?.ForcePresetFemaleId,
                ConnectionLimitation = serverInfo.ConnectionLimitation
            };
        }

        /// <summary>
        /// ViewMode keeps whichever of Video or Map was set last by InitVideo or InitMap.
        /// </summary>
        private void SetViewMode(TrainingViewMode value)
        {
            if (value == ViewMode)
            {
                return;
            }

            ViewMode = value;
        }

        private void CheckPanoramaViewMode()
        {
            if (trainingARController == null)
                return;

            if (video != null)
            {
                if (trainingARController.SelectedPanorama is not null)
                {
                    // While a panorama is shown, the video camera renders nothing. Otherwise it
                    // renders only layer 9.
                    video.UnityCamera.cullingMask = 0; //disable rendering
                }
                else
                {
                    video.UnityCamera.cullingMask = 1 << 9;
                }
            }
        }

        /// <summary>
        /// Only Disconnected states lead to a user message. The two special reasons return early,
        /// and any other reason shows a toast only if the helper allows it.
        /// </summary>
        protected virtual void NetworkController_ConnectionStateChanged(ConnectionStateChangeEventArgs state)
        {
            if (UIMpClientStateHelper.ShouldLogStateChange(state))
            {
                Log.Warn("Network connection refused reason:{DisconnectedReason}", state.DisconnectedReason);
            }

            if (state.ConnectionState != ConnectionStateType.Disconnected)
                return;

            switch (state.DisconnectedReason)
            {
                case DisconnectedReasonType.ByNetwork:
                    // Throttles network-drop messages. The timestamp is updated only when a
                    // message is shown, so a drop 20 s after a shown one is silent, while one 40 s
                    // after it is shown.
                    var passedTime = DateTime.UtcNow.Subtract(lastNetworkDisconnectedTime);
                    if (passedTime.TotalSeconds <= 30)
                        return;

                    UIMpClientStateHelper.ShowMpClientStateMessage(state);
                    lastNetworkDisconnectedTime = DateTime.UtcNow;
                    return;
                case DisconnectedReasonType.ServerRefusedOldClient:

                    // In competitive mode an outdated client gets the update-required dialog, if
                    // the screen is a RouteTrainingScreen. Otherwise it gets the normal state
                    // message.
                    if (IsCompetitiveMode)
                    {
                        (screen as RouteTrainingScreen)?.ShowUpdateRequiredDialog();
                    }
                    else
                    {
                        UIMpClientStateHelper.ShowMpClientStateMessage(state);
                    }
                    return;
            }


            if (UIMpClientStateHelper.ShouldShowToastNotification(state))
            {
                UIMpClientStateHelper.ShowMpClientStateMessage(state);
            }
        }

        /// <summary>
        /// Closes the training screen first. Desktop then shows UpdateScreen and runs the built-in
        /// updater. Android, iOS and tvOS open the store page from the update info. Other platforms
        /// only close.
        /// </summary>
        public void UpdateApp()
        {
            Close();
            if (Platform.IsDesktop)
            {
                Screens.Push(UIScreen.Create<UpdateScreen>());
                updater.UpdateApp();
            }
            else if (Platform.IsAndroid)
            {
                HandleAndroidUpdate(updater.UpdateInfo);
            }
            else if (Platform.IsIos || Platform.IsTvOs)
            {
                HandleIOsTvOsUpdate(updater.UpdateInfo);
            }
        }

        private void HandleAndroidUpdate(VersionUpdateInfo updateInfo)
        {
            OpenMarketWithFallback(updateInfo?.Url, "https://store.example/android", "Unable to navigate to update page");
        }

        private void HandleIOsTvOsUpdate(VersionUpdateInfo updateInfo)
        {
            OpenMarketWithFallback(updateInfo?.Url, "https://store.example/ios", "Unable to navigate to update page");
        }

        /// <summary>
        /// If opening the store URL throws, it tries the fallback URL. Only if that also throws
        /// does it show an error toast and log a warning.
        /// </summary>
        private void OpenMarketWithFallback(string marketUrl, string fallbackUrl, string exceptionMessage)
        {
            try
            {
                Application.OpenURL(marketUrl);
            }
            catch (Exception _)
            {
                try
                {
                    Application.OpenURL(fallbackUrl);
                }
                catch (Exception e)
                {
                    new Toast(exceptionMessage, ToastStyle.Error).Show();
                    Log.Warn("Unable to navigate to store nor web");
                }
            }
        }

        /// <summary>
        /// Skips the snapshot when there is no level change, no AR view, a panorama is selected, or
        /// a warm-up or cool-down is active. A missing screenshot or composed image also ends it
        /// quietly.
        /// </summary>
        protected override async Task TriggerLevelUpSnapshot(CareerLevelChange levelChangedInfo)
        {
            if (levelChangedInfo is null)
            {
                return;
            }

            if (trainingARController is null || trainingARController.SelectedPanorama is not null)
                return;
            
            if(IsWarmUpOrCoolDownActive)
            {
                return;
            }

            var texture = screenshotMaker.TakeScreenshot(trainingARController);
            if (texture is null)
                return;

            var levelUpComposer = UitkScreensManager.Instance.InstantiateComposer<UIToolkit.Composers.LevelUpComposer>();

            // The composer draws the level-up overlay onto the screenshot, using the career level
            // view model for the new level index.
            var texture2d = await levelUpComposer.CreateImage(texture, careerManager.GetLeveViewModelByIndex(levelChangedInfo.NewLevelIndex));

            if (texture2d is null)
                return;

            SnapshotImageInfo snapshotInfo = await SnapshotImageInfo.CreateLevelUpImageAsync(texture2d, training.TrainingSessionId);
            // The upload is started without awaiting, so upload failures do not reach this method.
            snapshotManager.UploadAccomplishmentImage(snapshotInfo).AsyncCall();
        }
    }
}
