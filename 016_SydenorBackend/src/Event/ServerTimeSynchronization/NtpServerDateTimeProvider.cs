/*
 * Keeps an estimate of server time by syncing the clock through ITimeSynchronizer and then
 * counting elapsed time on Clock. A sync runs on request, from a schedule polled through
 * IRefreshable, and whenever the app gains focus. Each sync goes through syncTask. A success
 * stores the offset and the sync moment and publishes ServerTimeSynchronizedMessage. A failure is
 * logged and leaves the previous sync in place. A sync counts as valid for 20 minutes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Caliburn.Micro;
using Sydenor.Backend.Common.Messages;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.DateTimeHelper;
using MPCommon.TimeSync;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Event.ServerTimeSynchronization
{
    [UsedImplicitly]
    public class NtpServerDateTimeProvider : EventAggregatorSubscriber, IServerDateTimeProvider, IRefreshable, IHandle<ApplicationFocusChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public DateTime SynchronizationDateTimeUtc { get; private set; }
        
        /// <summary>
        /// Server time minus local UTC, as measured by the last successful sync.
        /// </summary>
        private TimeSpan serverTimeOffset;
        
        private static readonly TimeSpan SynchronizationValidTimeSpan = TimeSpan.FromMinutes(20);
        private static readonly TimeSpan OffsetWarningLimit = TimeSpan.FromMinutes(1);
        
        private readonly ITimeSynchronizer timeSynchronizer;
        private readonly OnlyOneTask<bool> syncTask;
        private readonly SchedulePolicyAsync syncTimeScheduler;
        /// <summary>
        /// 1200 seconds / 5 = 240, so the scheduler checks every 4 minutes, five times per validity
        /// window.
        /// </summary>
        private static readonly int TimeSyncSchedulerIntervalInSeconds = (int)(SynchronizationValidTimeSpan.TotalSeconds / 5);

        /// <summary>
        /// Clock reading at the last successful sync; MinValue means no sync has succeeded yet.
        /// </summary>
        private TimeSpan synchronizationClockTime = TimeSpan.MinValue;

        /// <summary>
        /// Returns MinValue before the first sync and a negative span once the 20-minute window has
        /// passed.
        /// </summary>
        public TimeSpan ServerTimeSynchronizationExpiresIn => synchronizationClockTime == TimeSpan.MinValue 
            ? TimeSpan.MinValue 
            : synchronizationClockTime + SynchronizationValidTimeSpan - Clock.Now;

        public bool ServerTimeSynchronized => synchronizationClockTime != TimeSpan.MinValue && (Clock.Now - synchronizationClockTime) < SynchronizationValidTimeSpan;

        /// <summary>
        /// Throws before the first sync. For example, with a sync at UTC T, an offset of +2 s and
        /// 30 s of Clock time since then, the result is T + 32 s.
        /// </summary>
        public DateTime ServerTimeUtc
        {
            get
            {
                if (synchronizationClockTime == TimeSpan.MinValue)
                {
                    throw new RaceTimeNotSynchronizedException("Synchronization Clock Time must be done before accessing ServerTimeUtc");
                }
                var timeSpanSinceSync = (Clock.Now - synchronizationClockTime);
                return SynchronizationDateTimeUtc + timeSpanSinceSync + serverTimeOffset;
            }
        }

        public NtpServerDateTimeProvider(IEventAggregator messenger, ITimeSynchronizer timeSynchronizer)
            : base(messenger, true)
        {
            this.timeSynchronizer = timeSynchronizer;
            syncTimeScheduler = SchedulePolicyFactory.ClockSchedulePolicyAsync(TimeSyncSchedulerIntervalInSeconds, TrySyncTimeIfNeeded);
            syncTask = new OnlyOneTask<bool>(SynchronizeServerTimeInternalAsync);
        }

        public void StartServerTimeSynchronization(bool forceSync = false, CancellationToken ct = default)
        {
            SynchronizeServerTimeAsync(forceSync, ct).AsyncCall();
        }

        /// <summary>
        /// Without force, a sync is skipped while the last one is still valid.
        /// </summary>
        public async Task SynchronizeServerTimeAsync(bool forceSync = false, CancellationToken ct = default)
        {
            if (!forceSync && ServerTimeSynchronized)
            {
                return;
            }
            await syncTask.GetOrInvokeAsync(ct);
        }

        /// <summary>
        /// Never throws: failures are logged and return false, which leaves the previous offset and
        /// sync time unchanged.
        /// </summary>
        private async Task<bool> SynchronizeServerTimeInternalAsync(CancellationToken ct = default)
        {
            bool success;
            try
            {
                var syncResult = await timeSynchronizer.SynchronizeAsync(ct);
                Log.Info("Server time synchronization finished offset: {TimeOffset}", syncResult.Offset);
                serverTimeOffset = syncResult.Offset;

                // Offsets beyond ±1 minute still count as a success and are only logged as a
                // warning, with the raw sync result.
                if (serverTimeOffset < -OffsetWarningLimit || OffsetWarningLimit < serverTimeOffset)
                {
                    Log.Warn("Server time synchronization finished with higher offset than expected [LocalUtc: {LocalUtc}, Offset: {TimeOffset}, NtpPackages: {@NtpPackages}]", DateTime.UtcNow, serverTimeOffset, syncResult);
                }
                
                // Setting this is what makes ServerTimeSynchronized true. It comes after the
                // offset, and the UTC reading is taken right after it, so the pair marks the same
                // moment.
                synchronizationClockTime = Clock.Now;
                SynchronizationDateTimeUtc = DateTime.UtcNow;
                success = true;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to synchronize server time.");
                success = false;
            }

            StopServerTimeSynchronization(success);
            return success;
        }

        /// <summary>
        /// Since SynchronizeServerTimeInternalAsync swallows errors, a failed sync shows up here as
        /// a ServerTimeSynchronizationException.
        /// </summary>
        public async Task SyncTimeIfNeeded(CancellationToken cancellationToken)
        {
            if (ServerTimeSynchronized)
            {
                return;
            }
            await SynchronizeServerTimeAsync(ct: cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!ServerTimeSynchronized)
            {
                throw new ServerTimeSynchronizationException("Server time cannot be synchronized!");
            }
        }
        
        public double GetServerTimeSince(DateTime time)
        {
            return (ServerTimeUtc - time).TotalSeconds;
        }

        async Task IRefreshable.RefreshAsync()
        {
            // Runs TrySyncTimeIfNeeded only when the 240-second interval has come due.
            await syncTimeScheduler.RunIfScheduled(CancellationToken.None);
        }
        
        /// <summary>
        /// Converts the outcome into a scheduler result; the exception is logged and doesn't reach
        /// the scheduler.
        /// </summary>
        private async Task<ScheduledActionResult> TrySyncTimeIfNeeded(CancellationToken ct)
        {
            try
            {
                await SyncTimeIfNeeded(ct);
                return ScheduledActionResultFactory.Successful;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to synchronize server time.");
                
                return ScheduledActionResultFactory.Failed;
            }
        }
        
        private void StopServerTimeSynchronization(bool success)
        {
            // Failed syncs publish nothing. The message is published on the current thread.
            if (success)
            {
                messenger?.PublishOnCurrentThread(new ServerTimeSynchronizedMessage(serverTimeOffset));
            }
        }
        
        // ===   EVENTS   === //

        public void Handle(ApplicationFocusChangedMessage message)
        {
            // Losing focus does nothing. Gaining focus calls syncTask directly, skipping the
            // validity check, so a sync runs even when the current one is still valid.
            if (!message.HasFocus)
            {
                return;
            }

            syncTask.GetOrInvokeAsync().AsyncCall();
        }
    }
}
