/*
 * Throttles outgoing rider info so that only the latest message is raised per minimum interval.
 * Send raises the SendRiderInfo event at once if the interval since the last flush has passed.
 * Otherwise it stores the message and arms a timer that flushes it later. Newer messages overwrite
 * the stored one, and their ordered flags are OR'd together. Every path runs under one lock, and
 * each flush clears the buffer, stamps the send time and completes the task handed out by
 * WaitForBufferCleanUp.
 */
using MPCommon.Buffer.Args;
using MPCommon.Messages;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace MPCommon.Buffer
{
    public class RiderInfoSendingBuffer : IDisposable
    {
        private readonly TimeSpan minimumSendingInterval;
        private readonly object bufferLock;
        private readonly Timer sendTimer;

        private TaskCompletionSource<bool> bufferCompletion;
        private RiderInfoMessage lastRiderInfo;
        private bool isMessageOrdered;
        private DateTime? lastSentTime;

        public event EventHandler<SendRiderInfoEventArgs> SendRiderInfo;

        public RiderInfoSendingBuffer(TimeSpan minimumSendingInterval)
        {
            this.minimumSendingInterval = minimumSendingInterval;
            this.bufferLock = new object();
            // Created disarmed, with infinite due time and period; Send arms it only when a
            // message has to wait.
            this.sendTimer = new Timer(TimerCallback, null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            isMessageOrdered = false;
            lastRiderInfo = null;
        }

        /// <summary>
        /// Null messages are ignored. sendTime replaces the clock for the cooldown check and for
        /// the send time recorded by an immediate flush.
        /// </summary>
        public void Send(RiderInfoMessage ri,bool ordered = false, DateTime? sendTime = null)
        {
            if (ri == null)
            {
                return;
            }
            var now = sendTime ?? DateTime.UtcNow;

            lock (bufferLock)
            {
                // The comparison is strict: with a 100 ms interval and the last flush at t=0, a
                // Send at t=100 ms is buffered, while one at t=101 ms goes out at once.
                if (this.CanSend(now))
                {
                    this.lastRiderInfo = ri;
                    this.isMessageOrdered |= ordered;
                    this.OnRiderInfoMessageSend(now);
                }
                else
                {
                    // The timer is armed only by the first message of a waiting period; later
                    // messages just replace the pending one, so the flush is not pushed back.
                    if (lastRiderInfo == null /* not started yet */ )
                    {
                        var nextInterval = ComputeNextInterval();
                        // A period is set, but TimerCallback disarms the timer before flushing, so
                        // it fires once per arming.
                        sendTimer.Change(nextInterval, minimumSendingInterval);
                    }
                    this.isMessageOrdered |= ordered;
                    // The latest message wins, and the ordered flag stays set if any merged call
                    // asked for it.
                    this.lastRiderInfo = ri;
                }
            }

        }

        /// <summary>
        /// Read without the lock, so the answer can be stale by the time the caller acts on it.
        /// </summary>
        public bool IsAnyMessageAtBuffer { get => this.lastRiderInfo != null; }


        /// <summary>
        /// The task completes at the next flush. Calls made while the same message is pending
        /// share one completion source.
        /// </summary>
        public Task WaitForBufferCleanUp()
        {
            lock (this.bufferLock)
            {
                if (this.lastRiderInfo == null)
                {
                    return Task.CompletedTask;
                }
                // A completed source is replaced so that new waiters get a task for the message
                // pending now, not one already finished by an earlier flush.
                if (bufferCompletion == null || bufferCompletion.Task.IsCompleted)
                {
                    bufferCompletion = new TaskCompletionSource<bool>();
                }
                return this.bufferCompletion.Task;
            }
        }

        private bool CanSend(DateTime now)
        {
            return !lastSentTime.HasValue || (lastSentTime.Value + minimumSendingInterval) < now;
        }

        /// <summary>
        /// Timer is initialized by first sending request with no cooldown
        /// </summary>
        /// <param name="state"></param>
        private void TimerCallback(object state)
        {
            lock (bufferLock)
            {
                // Disarmed first so the period set in Send cannot fire again. The send time
                // recorded here comes from the clock, not from a caller-supplied value.
                sendTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                if (lastRiderInfo != null)
                {
                    OnRiderInfoMessageSend();
                }
            }
        }

        /// <summary>
        /// Handlers run while bufferLock is held. An exception from a handler is swallowed, and the
        /// message is still cleared as if sent.
        /// </summary>
        private void OnRiderInfoMessageSend(DateTime? now = null)
        {
            try
            {
                this.SendRiderInfo?.Invoke(this, new SendRiderInfoEventArgs(this.isMessageOrdered, this.lastRiderInfo));
            }
            catch
            {
                // callback has error
            }
            this.lastRiderInfo = null;
            this.lastSentTime = now != null ? now : DateTime.UtcNow;
            this.isMessageOrdered = false;
            // Releases every waiter that got this task from WaitForBufferCleanUp, even when a
            // handler threw.
            this.bufferCompletion?.TrySetResult(true);
        }

        /// <summary>
        /// Returns the remaining cooldown clamped to the range from zero to the interval. With a
        /// 200 ms interval, a flush 50 ms ago gives 150 ms and a flush 300 ms ago gives zero.
        /// </summary>
        private TimeSpan ComputeNextInterval()
        {
            var totalInterval = minimumSendingInterval;
            var computedInterval = totalInterval - (DateTime.UtcNow - (lastSentTime ?? DateTime.UtcNow));
            if (computedInterval <= TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }
            else if (computedInterval > minimumSendingInterval)
            {
                return minimumSendingInterval;
            }
            else
            {
                return computedInterval;
            }
        }

        /// <summary>
        /// Only the timer is released; a message still pending is not raised.
        /// </summary>
        public void Dispose()
        {
            this.sendTimer?.Dispose();
        }
    }
}
