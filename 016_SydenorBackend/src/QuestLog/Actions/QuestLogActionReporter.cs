/*
 * Reports app actions to the backend and skips any action whose remote settings flag is already
 * set. Actions without a flag are sent on every call. Until a successful
 * UserMandatoryDataLoadedMessage arrives, actions are held in a set instead of being sent. That
 * message marks settings writable, adds an already connected trainer, and replays the set through
 * ReportAsync. After a successful report, the action's flag is saved to remote settings so later
 * calls stop early. Trainer connections also arrive through device connection status messages,
 * which use the same connected-trainer check as the startup and load-time scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Common.Cancellation;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.QuestLog.Actions
{
    public class QuestLogActionReporter : EventAggregatorSubscriber, IQuestLogActionReporter,
        IHandle<DeviceConnectionStatusChangedMessage>, IHandle<UserMandatoryDataLoadedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffMiscClient bffMiscClient;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly ICancellationTokenProvider cancellationTokenProvider;
        private readonly IDeviceAdapter deviceAdapter;
        /// <summary>
        /// A set, so an action repeated before settings load is queued only once. Every access
        /// locks on the set itself.
        /// </summary>
        private readonly HashSet<AppAction> queuedActions = new();
        /// <summary>
        /// False until a successful mandatory data load. While false, ReportAsync queues actions
        /// instead of sending them.
        /// </summary>
        private bool settingsWritable;

        public QuestLogActionReporter(IBffMiscClient bffMiscClient, IUserSettingsManager userSettingsManager,
            ICancellationTokenProvider cancellationTokenProvider, IDeviceAdapter deviceAdapter) : base(null, true)
        {
            this.bffMiscClient = bffMiscClient ?? throw new ArgumentNullException(nameof(bffMiscClient));
            this.userSettingsManager = userSettingsManager ?? throw new ArgumentNullException(nameof(userSettingsManager));
            this.cancellationTokenProvider = cancellationTokenProvider ?? throw new ArgumentNullException(nameof(cancellationTokenProvider));
            this.deviceAdapter = deviceAdapter ?? throw new ArgumentNullException(nameof(deviceAdapter));
            // Captures a trainer that is already connected when the reporter is built, since no
            // status change message need follow for it.
            QueueConnectedTrainer();
        }

        public async Task ReportAsync(AppAction action, CancellationToken ct = default)
        {
            if (Disposed)
            {
                return;
            }

            // Before settings are writable, the flag can be neither read nor stored. The action is
            // parked here and replayed by the data-loaded handler.
            if (!settingsWritable)
            {
                Queue(action);
                return;
            }

            var flagKey = ReportedFlagKey(action);
            // Actions with no flag key are sent every time. Flagged ones stop here once the remote
            // flag is true.
            if (flagKey != null && WasReported(flagKey))
            {
                return;
            }

            // Linking lets either the user-operation token or the caller's token cancel the
            // request. The source is disposed when the method exits.
            using var reportCts = CancellationTokenSource.CreateLinkedTokenSource(UserOperationToken(), ct);
            var reportToken = reportCts.Token;
            if (reportToken.IsCancellationRequested)
            {
                return;
            }

            try
            {
                await bffMiscClient.ReportAppActionAsync(action, reportToken);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Quest log action report canceled [Action: {Action}]", action);
                return;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Unable to report quest log action [Action: {Action}, Cause: {Cause}]", action,
                    ex.Message);
                return;
            }

            // The flag is written only after a report that completed without error and without
            // cancellation.
            if (flagKey == null) return;
            if (reportToken.IsCancellationRequested) return;
            try
            {
                // The predicate both tests and changes the settings. It returns false when the
                // flag is already true, and otherwise sets the flag and asks for a save.
                userSettingsManager.SaveRemoteSettingsIf(user =>
                {
                    if (user.IsFlagTrue(flagKey))
                    {
                        return false;
                    }

                    user.SetFlag(flagKey, true);
                    return true;
                });
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Cannot store quest log action flag [Flag: {Flag}, Cause: {Cause}]",
                    flagKey, ex.Message);
            }
        }

        public async void Handle(DeviceConnectionStatusChangedMessage message)
        {
            // Rejects null messages and any device that is not a connected controllable trainer.
            if (!IsConnectedTrainer(message?.Device))
            {
                return;
            }

            await ReportAsync(AppAction.ConnectTrainer);
        }

        public async void Handle(UserMandatoryDataLoadedMessage message)
        {
            if (Disposed || message?.Success != true)
            {
                return;
            }

            // Order matters: the flag must be true before the replay, or ReportAsync would just
            // queue the actions again.
            settingsWritable = true;
            // Re-checks devices at load time, so a trainer that is already connected is reported
            // without a new connection message.
            QueueConnectedTrainer();
            // DequeueAll copies and clears the set under the lock. The copied actions are then
            // reported one at a time.
            foreach (var action in DequeueAll())
            {
                await ReportAsync(action);
            }
        }

        private void Queue(AppAction action)
        {
            lock (queuedActions)
            {
                queuedActions.Add(action);
            }
        }

        private AppAction[] DequeueAll()
        {
            lock (queuedActions)
            {
                var actions = queuedActions.ToArray();
                queuedActions.Clear();

                return actions;
            }
        }

        private void QueueConnectedTrainer()
        {
            if (HasConnectedTrainer())
            {
                Queue(AppAction.ConnectTrainer);
            }
        }

        private bool HasConnectedTrainer()
        {
            try
            {
                // A disposed adapter counts as having no trainer. An exception while listing
                // devices is logged and also treated as none.
                return !deviceAdapter.IsDisposed && deviceAdapter.GetDevices().Any(IsConnectedTrainer);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Cannot check connected devices for the quest log [Cause: {Cause}]",
                    ex.Message);
                return false;
            }
        }

        private static bool IsConnectedTrainer(BaseDevice device)
        {
            // Matches a connected device whose interface is not None and whose source types
            // include the controllable cycling flag. A null device fails the pattern.
            return device is
            {
                ConnectionStatus: DeviceConnectionStatus.Connected,
                DeviceInfo.Interface: not ConnectionInterface.None
            } && device.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable);
        }

        /// <summary>
        /// These keys name the remote settings flags that make an action one-time. Any other action
        /// maps to null and is reported on every call.
        /// </summary>
        private static string ReportedFlagKey(AppAction action) => action switch
        {
            AppAction.ConnectTrainer => "quest-log-trainer-connected-reported",
            AppAction.VisitGarage => "quest-log-garage-visited-reported",
            AppAction.OpenRidersPortal => "quest-log-riders-portal-opened-reported",
            AppAction.FinishAppTour => "quest-log-app-tour-finished-reported",
            AppAction.FinishTutorial => "quest-log-tutorial-finished-reported",
            _ => null
        };

        private bool WasReported(string flagKey)
        {
            try
            {
                // A read failure returns false, so the action is sent again rather than dropped.
                return userSettingsManager.GetRemoteSettings().IsFlagTrue(flagKey);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Cannot read quest log action flag [Flag: {Flag}, Cause: {Cause}]",
                    flagKey, ex.Message);
                return false;
            }
        }

        private CancellationToken UserOperationToken()
        {
            try
            {
                return cancellationTokenProvider.GetUserOperationToken();
            }
            catch (ObjectDisposedException)
            {
                // A disposed provider yields an already-canceled token, which makes ReportAsync
                // return before sending.
                return new CancellationToken(true);
            }
        }
    }
}
