using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;

using Caliburn.Micro;

using NLog;

using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Virtual shifting device, which is a remote-control style device (buttons/clicks), as opposed to commanding transmission.
    /// Subscribes to virtual shifting events and effectively uses some inputs to rise gears, lower gears etc.
    /// Commands it is reported with are <see cref="RemoteControlCommandReceivedMessage"/> .
    /// </summary>
    public abstract class RemoteControlController : SingleDeviceWrapper
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// A held button first repeats 1000 ms after the press, then every 200 ms, e.g. repeats at
        /// 1.0 s, 1.2 s and 1.4 s.
        /// </summary>
        private static readonly TimeSpan RepeatDelay = TimeSpan.FromMilliseconds(1000);
        private static readonly TimeSpan RepeatInterval = TimeSpan.FromMilliseconds(200);

        private readonly IClock clock;
        private readonly RemoteControlInputTracker tracker;
        private readonly IScheduledCallback repeatWakeUp;
        private TimeSpan? scheduledDue;

        // Entry points (named for the caller) already reported once, so a caller that keeps touching
        // the state off the main thread is singled out in the log without flooding it.
        private readonly ConcurrentDictionary<string, bool> offMainThreadCallers
            = new ConcurrentDictionary<string, bool>();

        protected RemoteControlController(
            BaseDevice device,
            RemoteControlType remoteControlType,
            RemoteControlInputSet supportedShiftInputs
        ) : this(device, remoteControlType, supportedShiftInputs, IoC.Get<IClock>() ?? Clock.ClockInstance,
            new ScheduledCallback("Remote control repeat", () => remoteControlType))
        {
        }

        internal RemoteControlController(
            BaseDevice device,
            RemoteControlType remoteControlType,
            RemoteControlInputSet supportedShiftInputs,
            IClock clock,
            IScheduledCallback repeatWakeUp
        ) : base(device)
        {
            // Throws unless the device lists the RemoteControl source type.
            if (!this.Device.DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl))
            {
                throw new InvalidOperationException("Device does not support virtual shifting");
            }

            this.ControlType = remoteControlType;
            this.SupportedShiftInputs = supportedShiftInputs;
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));
            this.tracker = new RemoteControlInputTracker(this.Report, RepeatDelay, RepeatInterval);
            this.repeatWakeUp = repeatWakeUp ?? throw new ArgumentNullException(nameof(repeatWakeUp));
        }

        public RemoteControlType ControlType { get; }

        public override SourceDeviceType Type => SourceDeviceType.RemoteControlController;

        public RemoteControlInputSet SupportedShiftInputs { get; }

        /// <summary>
        /// Reconciles the held buttons against the newest hardware reading - a transition becomes a
        /// report right away, and a held button repeats until it is released.
        /// </summary>
        /// <remarks>
        /// Comes from Bluetooth and is driven by the repeat task, so it is called off the main
        /// thread in practice. The state is main-thread-only, so an off-thread call is posted over
        /// rather than touched in place - a direct call would let the repeat run on two threads at once.
        /// </remarks>
        protected void UpdateInputState(RemoteControlInputSet pressed)
        {
            if (this.Disposed)
            {
                return;
            }

            if (!UnityDispatcher.IsMainThread)
            {
                // Re-enters itself on the main thread with the same set; the Disposed check runs
                // again there.
                this.PostToMainThread(() => this.UpdateInputState(pressed));
                return;
            }

            this.tracker.Update(pressed, this.clock.Now);
            this.SyncRepeatWakeUp();
        }

        /// <summary>
        /// Drains the held buttons without reporting them. Idle devices and the start of a fresh
        /// subscription lead with this, so nothing left over from an earlier session is repeated.
        /// </summary>
        /// <remarks>
        /// Same main-thread rule as <see cref="UpdateInputState"/>, so it posts the same way.
        /// </remarks>
        protected void ResetInputState()
        {
            if (this.Disposed)
            {
                return;
            }

            if (!UnityDispatcher.IsMainThread)
            {
                this.PostToMainThread(this.ResetInputState);
                return;
            }

            this.tracker.Reset();
            this.SyncRepeatWakeUp();
        }

        protected override void DoDisposeManaged()
        {
            // Releases through the main thread. The inputs are cleared first - without the cancel
            // below the next wake-up would still fire.
            this.ResetInputState();
            this.repeatWakeUp.Cancel();

            base.DoDisposeManaged();
        }

        /// <summary>
        /// Keeps one wake-up pending exactly when a button is mid-repeat, for the moment it is next due.
        /// </summary>
        /// <remarks>
        /// Scheduled for the repeat to fire at its exact due point rather than on the rounded Unity tick,
        /// so a 200ms interval is honoured without waiting up to a tick for it to land. Main thread only.
        /// </remarks>
        private void SyncRepeatWakeUp()
        {
            if (this.Disposed)
            {
                return;
            }

            TimeSpan? due = this.tracker.NextRepeatDue;
            if (!due.HasValue)
            {
                if (this.scheduledDue.HasValue)
                {
                    // Drop the stale due point so the next press reschedules instead of matching on it.
                    this.scheduledDue = null;
                    this.repeatWakeUp.Cancel();
                }

                return;
            }

            // Avoids rescheduling when the pending wake-up already targets this same due point.
            if (due == this.scheduledDue && this.repeatWakeUp.IsScheduled)
            {
                return;
            }

            this.scheduledDue = due;

            TimeSpan wakeUp = due.Value - this.clock.Now;
            // A due point already passed is clamped to zero, so the repeat fires at once.
            this.repeatWakeUp.Schedule(wakeUp < TimeSpan.Zero ? TimeSpan.Zero : wakeUp, this.OnRepeat);
        }

        private void OnRepeat()
        {
            if (this.Disposed)
            {
                return;
            }

            if (!UnityDispatcher.IsMainThread)
            {
                this.PostToMainThread(this.OnRepeat);
                return;
            }

            // Cleared before the tick so SyncRepeatWakeUp schedules the follow-up instead of
            // matching the wake-up that just fired.
            this.scheduledDue = null;
            this.tracker.Tick(this.clock.Now);

            // Held into a follow-up repeat, or a release left the new due point behind.
            this.SyncRepeatWakeUp();
        }

        private void PostToMainThread(Action call, [CallerMemberName] string entryPoint = null)
        {
            // Warns once per entry point; later off-thread calls are posted without logging.
            if (this.offMainThreadCallers.TryAdd(entryPoint, true))
            {
                Log.Warn(
                    "Remote control input state touched off the main thread, posted to it [Type: {Type}, Caller: {Caller}, Thread: {ThreadId}, Stack: {Stack}]",
                    this.ControlType, entryPoint, Thread.CurrentThread.ManagedThreadId, Environment.StackTrace);
            }

            Execute.BeginOnUIThread(call);
        }

        /// <summary>
        /// Reports one recognised input - a transition, or a repeat of a held button.
        /// </summary>
        private void Report(RemoteControlInput input)
        {
            Log.Debug("Remote control input: {Type} {Input}", this.ControlType, input);
            // Uses the control type as the device id when the device has no address; with no
            // messenger, nothing is published.
            this.messenger?.PublishOnCurrentThread(new RemoteControlCommandReceivedMessage(
                this.Device?.DeviceInfo?.Address ?? this.ControlType.ToString(), this.ControlType, input));
        }
    }
}
