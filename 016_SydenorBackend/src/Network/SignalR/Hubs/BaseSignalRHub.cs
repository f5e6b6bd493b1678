/*
 * Base for SignalR hubs that keeps a single provider connection going across network loss, app
 * pause and provider errors. The public ConnectAsync and DisconnectAsync and the private
 * ReconnectAsync each take one semaphore, and the Internal variants do the actual work without
 * taking it. Failed connects, errors and unpause checks hand retries to a clock schedule policy
 * whose runs are driven from RefreshAsync. The DisconnectedByNetwork flag decides who may restart
 * the link: while it is set, pause handling and errors leave recovery to a Connected network
 * status message. Subclasses register incoming handlers on each connect and react to state
 * changes, reconnects and pause disconnects through the protected hooks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.NetworkChecking.Model;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Common;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Network.SignalR.Hubs
{
    /// <summary>
    /// Subscribes to NetworkStatusChangedMessage through the event aggregator and is refreshed by
    /// its host as an IRefreshable.
    /// </summary>
    [UsedImplicitly]
    public abstract class BaseSignalRHub
        : EventAggregatorSubscriber
        , IHandle<NetworkStatusChangedMessage>
        , IRefreshable
    {
        /// <summary>
        /// Seconds passed to ScheduleNextRun for every short retry: after a failed connect, after
        /// an unpause that finds the link busy or cannot reconnect, and after pause-handling
        /// exceptions.
        /// </summary>
        protected const int CheckReconnectAfterUnpauseSeconds = 2;
        private const int ReconnectAttemptRepeatSeconds = 30;
        private const string LogFormat = "[Hub:{0}, HubState: {1}] - {2}";

        /// <summary>
        /// Single-entry gate shared by ConnectAsync, DisconnectAsync and ReconnectAsync.
        /// SemaphoreSlim is not reentrant, so code that already holds it must call the Internal
        /// methods and never the public ones, or it waits on itself.
        /// </summary>
        private readonly SemaphoreSlim connectionGate = new(1, 1);

        protected static ILogger Log { get; } = SydenorLogger.GetLogger();

        protected ISignalRProvider SignalRProvider { get; }
        protected SchedulePolicyAsync ReconnectScheduler { get; }
        /// <summary>
        /// Starts true and is cleared only by a successful connect; DisconnectAsync can set it but
        /// never clear it. Before the first connect, unpause returns early and errors schedule
        /// nothing.
        /// </summary>
        protected bool DisconnectedByNetwork { get; set; } = true;

        protected SignalRStateType HubConnectionState => SignalRProvider.State;

        public bool HubConnected => HubConnectionState == SignalRStateType.Connected;

        /// <summary>
        /// States counted as a connection in progress; ConnectInternalAsync reports success for
        /// them without calling the provider.
        /// </summary>
        protected bool HubConnecting => HubConnectionState is SignalRStateType.Authenticating or SignalRStateType.Negotiating or SignalRStateType.Reconnecting or SignalRStateType.Redirected;

        private string HubName => GetType().Name;

        /// <summary>
        /// Payload logging needs both the SignalR debug setting and debug level enabled on the
        /// logger.
        /// </summary>
        protected static bool Debug => AppConfig.Debug.DebugSignalR && Log.IsDebugEnabled;

        /// <summary>
        /// Hooks the provider's error, reconnected and state-change events; DoDisposeManaged
        /// removes all three again.
        /// </summary>
        protected BaseSignalRHub(ISignalRProvider signalRProvider, IEventAggregator messenger)
            : base(messenger, true)
        {
            SignalRProvider = signalRProvider;
            signalRProvider.OnError += OnSignalRError;
            signalRProvider.OnReconnected += OnSignalRReconnected;
            signalRProvider.OnConnectionStateChange += OnHubConnectionStateChanged;

            // RefreshAsync runs ReconnectScheduledFunction through this policy when a run is due, on
            // the 30-second period until it reports a successful stop; once disposed, nothing runs.
            ReconnectScheduler = SchedulePolicyFactory.ClockSchedulePolicyAsync(ReconnectAttemptRepeatSeconds, ReconnectScheduledFunction);
            // Leaves the policy with no run pending; later failures, errors, unpause and network
            // recovery request runs through ScheduleNextRun.
            ReconnectScheduler.ScheduleNotRun();
        }

        /// <summary>
        /// Returns true at once when already connected or connecting, and false when the provider
        /// throws.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            await connectionGate.WaitAsync().ConfigureAwait(false);
            try
            {
                return await ConnectInternalAsync().ConfigureAwait(false);
            }
            finally
            {
                connectionGate.Release();
            }
        }

        /// <summary>
        /// The flag is OR-ed in, so a plain DisconnectAsync() keeps an earlier network disconnect
        /// marked; the network status handler is what passes true.
        /// </summary>
        public async Task<bool> DisconnectAsync(bool isDisconnectedByNetwork = false)
        {
            await connectionGate.WaitAsync().ConfigureAwait(false);
            try
            {
                DisconnectedByNetwork = isDisconnectedByNetwork || DisconnectedByNetwork;
                return await DisconnectInternalAsync().ConfigureAwait(false);
            }
            finally
            {
                connectionGate.Release();
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it; failures inside the try schedule a short retry
        /// instead of escaping. Only TV and mobile platforms react to pause, and elsewhere the call
        /// does nothing.
        /// </summary>
        public async void OnApplicationPause(bool isPaused)
        {
            if (!(Platform.IsTvOs || Platform.IsMobile))
            {
                return;
            }

            Log.Info(EnhanceLog($"Paused/Unpaused handling started for isPaused:{isPaused}"));
            try
            {
                // Pause while not network-disconnected: clear pending runs, let the subclass save
                // its state, then disconnect without the network flag so the unpause below may
                // reconnect. A pause while the flag is set falls through to the next branch and
                // only logs.
                if (isPaused && !DisconnectedByNetwork)
                {
                    ReconnectScheduler.ScheduleNotRun();

                    OnSignalRDisconnectAttempt();

                    await DisconnectAsync();
                    return;
                }

                // Also reached on unpause after a network loss; the reconnect is left to the
                // network status handler.
                if (DisconnectedByNetwork)
                {
                    Log.Info(EnhanceLog($"Disconnected by Network. Waiting for network recovery..."));
                    return;
                }

                // A link that is still closing, open or opening is not touched now; a run is
                // requested after the short delay to look again.
                if (HubConnectionState == SignalRStateType.CloseInitiated || HubConnected || HubConnecting)
                {
                    Log.Info(EnhanceLog($"Unpaused handling: still CONNECTED or CONNECTING or close connection in progress, check status later"));
                    ReconnectScheduler.ScheduleNextRun(CheckReconnectAfterUnpauseSeconds);
                    return;
                }

                Log.Info(EnhanceLog("Unpaused handling: Try to reconnect"));
                // ReconnectAsync disconnects and then connects under the gate, calling
                // OnSignalRReconnected on success.
                if (await ReconnectAsync())
                {
                    Log.Info(EnhanceLog("Unpaused handling: Reconnect success"));
                    return;
                }

                Log.Warn(EnhanceLog("Unpaused handling: Reconnect fail"));
                ReconnectScheduler.ScheduleNextRun(CheckReconnectAfterUnpauseSeconds);
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog($"Paused/Unpaused handling finished by ERROR for isPaused: {isPaused}"));
                ReconnectScheduler.ScheduleNextRun(CheckReconnectAfterUnpauseSeconds);
            }
        }

        protected string EnhanceLog(string message)
        {
            // HubName is the runtime class name, so a derived hub logs e.g. "[Hub:ServerEventHub,
            // HubState: Connected] - Connected".
            return string.Format(LogFormat, HubName, HubConnectionState, message);
        }

        protected abstract void RegisterIncomingMessages();
        protected abstract void OnHubConnectionStateChanged();

        /// <summary>
        /// Runs without the gate, so callers must hold it. Already connected or connecting counts
        /// as success, which makes repeated calls no-ops.
        /// </summary>
        protected virtual async Task<bool> ConnectInternalAsync()
        {
            if (HubConnected || HubConnecting)
            {
                return true;
            }

            Log.Info(EnhanceLog("Try to connect"));

            try
            {
                await SignalRProvider.ConnectAsync().ConfigureAwait(false);

                // Clearing the flag here is what re-enables pause and error handling after a
                // network loss.
                DisconnectedByNetwork = false;

                // Handlers are registered after every successful provider connect, not once for
                // the hub's lifetime.
                RegisterIncomingMessages();

                // Drops any pending retry now that the link is up.
                ReconnectScheduler.ScheduleNotRun();

                Log.Info(EnhanceLog("Connected"));
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog("Connect error"));
                // A failed connect requests another attempt after the short delay and reports
                // false to the caller.
                ReconnectScheduler.ScheduleNextRun(CheckReconnectAfterUnpauseSeconds);
                return false;
            }
        }

        /// <summary>
        /// Runs without the gate; provider exceptions are logged and turned into false, and no
        /// retry is scheduled here.
        /// </summary>
        private async Task<bool> DisconnectInternalAsync()
        {
            Log.Info(EnhanceLog("Try to disconnect"));

            try
            {
                await SignalRProvider.DisconnectAsync().ConfigureAwait(false);

                Log.Info(EnhanceLog("Disconnected"));
                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, EnhanceLog("disconnect error"));
                return false;
            }
        }

        private void OnSignalRError(string errMsg)
        {
            // Errors after a network disconnect are only logged, leaving recovery to the network
            // status handler.
            if (!DisconnectedByNetwork)
            {
                ReconnectScheduler.ScheduleNextRun(-1);
            }

            Log.Warn(EnhanceLog($"Error {errMsg}"));
        }

        protected virtual void OnSignalRReconnected() { }
        protected virtual void OnSignalRDisconnectAttempt() { }
        protected virtual Task DoRefreshAsync(CancellationToken ct) => Task.CompletedTask;

        /// <summary>
        /// Provider events are unhooked first so no callbacks reach the hub while it tears down;
        /// the disconnect and the gate disposal run as a task that this method does not await.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            async Task Biz()
            {
                await DisconnectAsync().ConfigureAwait(false);
                // Disposed only after DisconnectAsync has released the gate, so it is never
                // disposed while this call holds it.
                connectionGate.Dispose();
            }

            SignalRProvider.OnError -= OnSignalRError;
            SignalRProvider.OnReconnected -= OnSignalRReconnected;
            SignalRProvider.OnConnectionStateChange -= OnHubConnectionStateChanged;

            Biz().AsyncCall();

            base.DoDisposeManaged();
        }

        /// <summary>
        /// Holds the gate across both steps so no other connect or disconnect can slip in between.
        /// The disconnect result is ignored, so a failed disconnect still goes on to connect.
        /// </summary>
        private async Task<bool> ReconnectAsync()
        {
            await connectionGate.WaitAsync().ConfigureAwait(false);
            try
            {
                Log.Info(EnhanceLog("Try to reconnect"));

                await DisconnectInternalAsync().ConfigureAwait(false);
                var result = await ConnectInternalAsync().ConfigureAwait(false);
                if (result)
                {
                    OnSignalRReconnected();
                }

                Log.Info(EnhanceLog("Reconnected"));
                return result;
            }
            finally
            {
                connectionGate.Release();
            }
        }

        /// <summary>
        /// Scheduled callback: an already connected hub or a successful connect stops the schedule,
        /// and a failed connect returns Failed. It calls the public ConnectAsync, so it must not
        /// run while the gate is held.
        /// </summary>
        private async Task<ScheduledActionResult> ReconnectScheduledFunction(CancellationToken token)
        {
            Log.Info(EnhanceLog("Reconnecting handler"));

            if (HubConnected)
            {
                Log.Info(EnhanceLog($"Reconnecting handler skipped: already Connected"));
                return ScheduledActionResultFactory.SuccessfulStopScheduler;
            }

            if (await ConnectAsync().ConfigureAwait(false))
            {
                Log.Info(EnhanceLog($"Reconnecting success"));
                OnSignalRReconnected();

                return ScheduledActionResultFactory.SuccessfulStopScheduler;
            }

            Log.Warn(EnhanceLog($"Reconnecting failed"));
            return ScheduledActionResultFactory.Failed;
        }

        /// <summary>
        /// Any status other than Connected drops pending runs and disconnects with the network flag
        /// set. A Connected status requests a run with 0 only when the hub is idle and its last
        /// disconnect came from the network; otherwise nothing happens.
        /// </summary>
        void IHandle<NetworkStatusChangedMessage>.Handle(NetworkStatusChangedMessage message)
        {
            async Task Biz()
            {
                ReconnectScheduler.ScheduleNotRun();
                await DisconnectAsync(true);
            }

            Log.Info(EnhanceLog($"Network status change: {message.Status.Status}"));

            if (message.Status.Status != NetworkCheckingStatusType.Connected)
            {
                Biz().AsyncCall();
            }
            else if (!HubConnected && !HubConnecting && DisconnectedByNetwork)
            {
                ReconnectScheduler.ScheduleNextRun(0);
            }
        }

        /// <summary>
        /// Skips disposed hubs, and runs any due reconnect before the subclass refresh, so
        /// DoRefreshAsync sees the connection after that attempt.
        /// </summary>
        async Task IRefreshable.RefreshAsync()
        {
            if (Disposed)
            {
                return;
            }

            await ReconnectScheduler.RunIfScheduled(CancellationToken.None);
            await DoRefreshAsync(CancellationToken.None);
        }
    }
}
