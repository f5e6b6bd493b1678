/*
 * Coalesces bursts of added items and runs an async job on only the latest item of each burst. Add
 * enqueues the item and starts a background worker if none is running. The worker keeps replacing
 * its held item with newer ones until the queue stays empty for the group interval, then awaits
 * the job. The isRunning flag, guarded by runningLock, lets one worker be started at a time, and
 * WaitForDone follows the chain of workers until one ends without handing off.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace PeldaRia.Utils.Threading
{
    public class GroupLongRunningJobPipeline<T>
    {
        /// <summary>
        /// Polling step of the quiet-period countdown; a 100 ms group interval needs five empty 20
        /// ms polls in a row.
        /// </summary>
        private const int SleepIntervalMs = 20;

        private readonly object runningLock = new object();
        private readonly ConcurrentQueue<T> dataQueue;
        private readonly Func<T, Task> jobWorker;
        /// <summary>
        /// Zero or less turns off the forced run; otherwise every Nth replacement sends the current
        /// item to the job without waiting for quiet.
        /// </summary>
        private readonly int attemptsWithoutWaiting;

        private TimeSpan groupInterval;
        private CancellationToken ct;

        private bool isRunning;
        private Task worker;

        public GroupLongRunningJobPipeline(Func<T, Task> jobWorker, TimeSpan groupInterval, int attemptsWithoutWaiting = 0, CancellationToken ct = default)
        {
            this.jobWorker = jobWorker;
            this.groupInterval = groupInterval;
            this.ct = ct;
            this.attemptsWithoutWaiting = attemptsWithoutWaiting;
            this.dataQueue = new ConcurrentQueue<T>();
        }

        public void Add(T data)
        {
            this.dataQueue.Enqueue(data);
            this.CheckOrStartWorker();
        }

        public async Task WaitForDone()
        {
            // A worker that stops with data left starts the next one: wait for that one too.
            Task done = null;
            // If Add never started a worker, both values are null and this returns at once.
            while (this.worker != done)
            {
                done = this.worker;
                await done.ConfigureAwait(false);
            }
        }

        private void CheckOrStartWorker()
        {
            if (this.isRunning)
            {
                return;
            }

            lock (this.runningLock)
            {
                // Checked again under the lock so two concurrent Adds cannot both start a worker.
                if (this.isRunning)
                {
                    return;
                }

                this.isRunning = true;
                // StartNew with an async lambda yields a Task<Task>; Unwrap gives a task that ends
                // when Work ends, which WaitForDone awaits. LongRunning suits the blocking
                // Thread.Sleep polls.
                this.worker = Task.Factory.StartNew(async () =>
                {
                    await this.Work();
                }, TaskCreationOptions.LongRunning).Unwrap();
            }
        }

        private async Task Work()
        {
            int attempt = 0;
            try
            {
                while (this.dataQueue.Count > 0 && !this.ct.IsCancellationRequested)
                {
                    this.dataQueue.TryDequeue(out var data);

                    long pendingGroupMs = (long)this.groupInterval.TotalMilliseconds;
                    while (pendingGroupMs > 0 && !this.ct.IsCancellationRequested)
                    {
                        Thread.Sleep(SleepIntervalMs);
                        // A newer item resets the countdown and overwrites data, so the earlier
                        // item is dropped unprocessed.
                        if (this.dataQueue.Count > 0)
                        {
                            pendingGroupMs = (long)this.groupInterval.TotalMilliseconds;
                            if (this.dataQueue.TryDequeue(out data))
                            {
                                // attempt is not reset for each outer item, so the count runs
                                // across the whole worker.
                                attempt++;
                                if (this.attemptsWithoutWaiting > 0 && attempt % this.attemptsWithoutWaiting == 0)
                                {
                                    break;
                                }
                            }

                            continue;
                        }

                        pendingGroupMs -= SleepIntervalMs;
                    }

                    // Cancellation during the wait skips the job for the held item.
                    if (!this.ct.IsCancellationRequested && data != null)
                    {
                        await this.jobWorker(data);
                    }
                }
            }
            finally
            {
                // Runs even if the job throws, so a later Add can still start a new worker.
                lock (this.runningLock)
                {
                    this.isRunning = false;
                }
            }

            // An Add made after the loop found the queue empty saw isRunning still set and started no worker.
            if (this.dataQueue.Count > 0 && !this.ct.IsCancellationRequested)
            {
                this.CheckOrStartWorker();
            }
        }
    }
}
