/*
 * Keeps a per-key timestamp of the last successful API fetch and compares it with a fixed interval
 * to decide whether a key is expired. Get returns the cached value at once and, when the key is
 * expired, starts a refresh in the background without awaiting it. GetFreshAsync awaits that
 * refresh and returns its result. Refreshes for a key are shared through runningTasks, and a
 * finished refresh marks the key fresh only on success. Both dictionaries are touched only under
 * the sync lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Utils
{
    public class CacheSync<TKey, TResult>
    {
        private static DateTime Now => DateTime.UtcNow;
        private static readonly DateTime Invalid = DateTime.MinValue;
        private readonly Dictionary<TKey, Task<TResult>> runningTasks = new Dictionary<TKey, Task<TResult>>();
        private readonly object sync = new object();
        private readonly Dictionary<TKey, DateTime> timeStamps = new Dictionary<TKey, DateTime>();
        private readonly Func<TKey, TResult> fromCache;
        private readonly Func<TKey, CancellationToken, Task<TResult>> fromApiAsync;
        private readonly TimeSpan interval;

        public CacheSync(Func<TKey, TResult> fromCache, Func<TKey, CancellationToken, Task<TResult>> fromApiAsync, TimeSpan interval)
        {
            this.fromCache = fromCache;
            this.fromApiAsync = fromApiAsync;
            this.interval = interval;
        }

        public DateTime InvalidTimestamp => Invalid;

        public TResult Get(TKey key)
        {
            if (IsExpired(key))
            {
                RunTask(key, CancellationToken.None).AsyncCall();
            }
            return fromCache(key);
        }

        public async Task<TResult> GetFreshAsync(TKey key, CancellationToken token)
        {
            if (IsExpired(key))
            {
                return await RunTask(key, token);
            }
            return fromCache(key);
        }

        public void SetFresh(TKey key)
        {
            lock (sync)
            {
                timeStamps[key] = Now;
            }
        }

        public void SetExpired(TKey key)
        {
            lock (sync)
            {
                timeStamps.Remove(key);
            }
        }

        public void SetExpiration(TKey key, DateTime time)
        {
            lock (sync)
            {
                // Stores the given moment minus interval, so GetExpiration returns exactly time:
                // with a five-minute interval and time 12:00, the stamp is 11:55 and the key reads
                // as expired after 12:00.
                timeStamps[key] = time - interval;
            }
        }

        public DateTime GetExpiration(TKey key)
        {
            lock (sync)
            {
                return timeStamps.ContainsKey(key) ? timeStamps[key] + interval : Invalid;
            }
        }

        public void SetExpiredAll()
        {
            lock (sync)
            {
                timeStamps.Clear();
            }
        }

        public bool IsExpired(TKey key)
        {
            lock (sync)
            {
                var timeStamp = timeStamps.GetValueOrDefault(key, Invalid);
                // A key with no stamp reads as MinValue, so Now minus it far exceeds any practical
                // interval and the key counts as expired.
                return Now - timeStamp > interval;
            }
        }

        private Task<TResult> RunTask(TKey key, CancellationToken token)
        {
            lock (sync)
            {
                // A refresh already running for this key is returned as it is, so concurrent
                // callers share one API call.
                var running = runningTasks.GetValueOrDefault(key);
                if (running != null)
                {
                    return running;
                }
            }

            var task = fromApiAsync(key, token);

            lock(sync)
            {
                runningTasks[key] = task;
            }

            // The continuation runs whatever the outcome, so the running entry is always removed.
            task.ContinueWith(t => TaskFinished(key, t), CancellationToken.None);

            return task;
        }

        void TaskFinished(TKey key, Task<TResult> task)
        {
            lock (sync)
            {
                runningTasks.Remove(key);
                if (!TaskHasError(task))
                {
                    SetFresh(key);
                }
            }
        }

        private static bool TaskHasError(Task<TResult> task)
        {
            // Result is read only after the cancel and fault checks fail. A result equal to
            // default, such as null, also counts as failure and leaves the key expired.
            return (task.IsCanceled || task.IsFaulted || EqualityComparer<TResult>.Default.Equals(task.Result, default));
        }

    }
}
