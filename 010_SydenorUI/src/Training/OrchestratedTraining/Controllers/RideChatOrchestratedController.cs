/*
 * Connects the training's chat controller to a chat room and keeps room membership in step with
 * the user's remote chat settings. The constructor picks a chat mode from the activity type, reads
 * the remote settings to decide whether chat is enabled, and picks the room id from the group
 * ride, then the event, then the route. InitAsync initialises the controller and joins only when
 * chat is enabled. A settings change is held back for half a second before the controller joins or
 * leaves. Dispose cancels both token sources; a ban message for the main rider also calls it.
 * leaveRoomTimestamp records when chat was turned off, so a rejoin fetches history back to that
 * moment.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Network.SignalR.Hubs.Chat;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Multiplayer.Message;
using Sydenor.Backend.FeatureFlags;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RideChatOrchestratedController : IOrchestratedController, IDisposable,
        IHandle<UserBannedMessage>,
        IHandle<UserSettingsRemoteChangedMessage>
    {
        /// <summary>
        /// Lifetime token source; Dispose sets it to null, and the other methods treat null as
        /// already disposed.
        /// </summary>
        private CancellationTokenSource cts = new();

        private readonly RideChatMode rideChatMode;
        private readonly string roomId;
        private readonly ITraining training;
        private readonly IEventAggregator messenger;
        private readonly IFeatureFlagManager featureFlagManager;
        public RideChatController Controller { get; }

        private UserSettingsDataRemote remoteSettings;

        /// <summary>
        /// Replaced on every settings change and linked to cts, so Dispose also cancels any pending
        /// delayed change.
        /// </summary>
        private CancellationTokenSource debounceCts;
        /// <summary>
        /// The last enabled state seen; new settings are compared against it to detect a real
        /// change.
        /// </summary>
        private bool ChatEnabledInSettings { get; set; }

        /// <summary>
        /// default means chat has not been left; any other value is when it was turned off and
        /// becomes the start of the history fetched on the next join.
        /// </summary>
        private DateTimeOffset leaveRoomTimestamp;

        public RideChatOrchestratedController(
            TrainingScreenSettings settings,
            IUserSettingsManager settingsManager,
            IEventAggregator messenger,
            IFeatureFlagManager featureFlagManager,
            ITraining training = null)
        {
            Controller = new RideChatController();

            // Maps the activity type to a chat mode; unlisted types get Unknown, which keeps
            // chat disabled.
            rideChatMode = settings.ActivityTrainingType switch
            {
                ActivityTrainingType.Route or ActivityTrainingType.Race or ActivityTrainingType.GroupRide =>
                    RideChatMode.RouteRider,
                ActivityTrainingType.Workout or ActivityTrainingType.WorkoutFtpTest or
                    ActivityTrainingType.PowerControlWorkout or ActivityTrainingType.SlopeControlWorkout => RideChatMode.WorkoutRider,
                ActivityTrainingType.Unspecified => RideChatMode.Spectator,
                _ => RideChatMode.Unknown
            };

            remoteSettings = settingsManager.GetRemoteSettings();
            ChatEnabledInSettings = IsChatEnabledInSettings();
            // The first non-null id wins: group ride id, then event id, then the route id as a
            // string.
            roomId = settings.GroupRide?.Id ?? settings.EventData?.Id ?? settings.Route.Id.ToString();

            this.featureFlagManager = featureFlagManager;
            this.messenger = messenger;
            this.training = training;

            // Subscribing comes last, after every field a handler reads has been set.
            this.messenger.Subscribe(this);
        }

        public async Task InitAsync()
        {
            await Controller.Init(rideChatMode);
            Controller.SetTraining(training);

            // The local copy guards against Dispose nulling the field during the awaits; if it is
            // already null, nothing is joined.
            var currentCts = cts;

            if (currentCts != null)
            {
                if (ChatEnabledInSettings)
                {
                    await JoinRoom(currentCts.Token);
                }
                else
                {
                    // Starting with chat off still records a time, so enabling it later fetches
                    // history from this moment rather than the last five minutes.
                    leaveRoomTimestamp = DateTime.UtcNow;
                }
            }
        }

        public void Dispose()
        {
            // Interlocked.Exchange hands the old source to only one caller, so a second Dispose
            // call finds null and does not cancel or dispose it again.
            var ctsToDispose = Interlocked.Exchange(ref cts, null);
            ctsToDispose?.Cancel();
            ctsToDispose?.Dispose();

            var oldDebounce = Interlocked.Exchange(ref debounceCts, null);
            oldDebounce?.Cancel();
            oldDebounce?.Dispose();

            // EndAsync is not awaited; disposal continues straight to unsubscribing.
            Controller.EndAsync().AsyncCall();
            messenger.Unsubscribe(this);
        }

        private async Task JoinRoom(CancellationToken cancellationToken)
        {
            // On a first join (timestamp still default) up to 10 messages from the last five
            // minutes are asked for. On a rejoin after leaving ten minutes ago, up to 30 messages
            // from ten minutes back are asked for.
            await Controller.JoinRoom(
                roomId,
                new ChatHistoryOptions
                {
                    MaxMessages = leaveRoomTimestamp == default ? 10 : 30,
                    OldestTimestamp = leaveRoomTimestamp != default ? leaveRoomTimestamp : DateTimeOffset.UtcNow.AddMinutes(-5)
                },
                cancellationToken);

            // Resetting after a successful join means the next join uses the first-join limits
            // unless chat is left again.
            leaveRoomTimestamp = default;
        }

        private async Task LeaveRoom(CancellationToken cancellationToken)
        {
            // The timestamp is set before the leave call, so it is recorded even if the leave is
            // cancelled or fails.
            leaveRoomTimestamp = DateTimeOffset.UtcNow;
            await Controller.LeaveRoom(cancellationToken);
        }

        void IHandle<UserBannedMessage>.Handle(UserBannedMessage message)
        {
            // Messages without a user id are ignored.
            if (string.IsNullOrEmpty(message?.FirebaseUid))
            {
                return;
            }

            // When this flag is on, ban handling is skipped entirely; false is passed as the
            // fallback value.
            if (featureFlagManager.GetBool(FeatureFlag.DisableAnticheatSupport, false))
            {
                return;
            }

            // Only a ban of the main rider tears the chat down; bans of other users are ignored
            // here.
            if (message.IsMainRider)
            {
                Dispose();
            }
        }

        public void Handle(UserSettingsRemoteChangedMessage message)
        {
            if (message == null)
            {
                return;
            }

            remoteSettings = message.Data;
            var newState = IsChatEnabledInSettings();

            var currentCts = cts;
            // Nothing is done after disposal, or when the enabled state did not change, so
            // repeated identical settings messages do not restart the delay.
            if (currentCts == null || newState == ChatEnabledInSettings)
            {
                return;
            }

            // The state is updated at once while the room change is delayed; the delayed method
            // reads this field afterwards, so only the last state in a quick burst is applied.
            ChatEnabledInSettings = newState;

            // Switching off and back on within half a second cancels the first delay; the second
            // run then sees chat enabled and, if still in the room, does nothing.
            debounceCts?.Cancel();
            debounceCts?.Dispose();
            debounceCts = CancellationTokenSource.CreateLinkedTokenSource(currentCts.Token);
            ApplyChatSettingsDebounced().AsyncCall();
        }

        private async Task ApplyChatSettingsDebounced()
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(0.5), debounceCts.Token);
            }
            catch (OperationCanceledException)
            {
                // Cancelled by a newer settings change or by Dispose, so no room change is made.
                return;
            }

            // Comparing against IsInRoom means a state that already matches the current membership
            // triggers no call.
            if (ChatEnabledInSettings && !Controller.IsInRoom)
            {
                await JoinRoom(debounceCts.Token);
            }
            else if (!ChatEnabledInSettings && Controller.IsInRoom)
            {
                await LeaveRoom(debounceCts.Token);
            }
        }

        private bool IsChatEnabledInSettings()
        {
            // Spectator chat is always on regardless of settings; Unknown mode is always off.
            return rideChatMode switch
            {
                RideChatMode.WorkoutRider => remoteSettings.WorkoutChatEnabled,
                RideChatMode.RouteRider => remoteSettings.RideChatEnabled,
                RideChatMode.Spectator => true,
                _ => false
            };
        }
    }
}
