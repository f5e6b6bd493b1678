/*
 * Runs every registered refreshable on a two-second timer once Start is called. Each tick hands
 * the refresh pass to the UI thread. A manual-reset event gates the ticks, so a new pass starts
 * only after the previous one finishes, and ticks that arrive during a pass are skipped.
 * Refreshables keeps the list and calls each item's RefreshAsync in order. It drops items that
 * throw, except timeouts, and HTTP failures while the network is down, which stay for the next
 * pass.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.Translation;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Refreshing
{
    /// <summary>
    /// Refreshes registered items.
    /// </summary>
    [UsedImplicitly]
    public class RefreshManager : IDisposable
    {
        /// <summary>
        /// Interval between ticks. A tick that fires while a pass is still running is dropped, not
        /// queued.
        /// </summary>
        private static readonly TimeSpan Period = TimeSpan.FromSeconds(2);

        private readonly Timer timer;

        private readonly Refreshables refreshables = new Refreshables();
        
        // Allows only one refresh thread 
        private readonly ManualResetEventSlim mre = new ManualResetEventSlim(true);

        private bool isDisposed;
        
        public RefreshManager()
        {
            // Created without a due time, so no tick fires until Start calls Change.
            timer = new Timer(
                (TimerCallback)new TimerCallbackMonitor(TimerTick)
            );
        }

        /// <summary>
        /// After calling this method the refresh process is started.
        /// </summary>
        public void Start()
        {
            if (isDisposed)
            {
                return;
            }
            
            // The first tick fires at once, then one every Period. Calling Start again restarts
            // the schedule.
            timer.Change(TimeSpan.Zero, Period);
        }
        
        /// <summary>
        /// Add item to list for refresh.
        /// </summary>
        /// <param name="obj">Item to refresh.</param>
        public void Register(IRefreshable obj)
        {
            refreshables.Register(obj);
        }

        private void TimerTick(object state)
        {
            // Allow only one refresh task to run
            if (!mre.Wait(0))
            {
                return;
            }
            
            // Closed here and reopened only in the finally block after the pass.
            mre.Reset();

            // Make sure all awaits are executed from UI thread
            Execute.BeginOnUIThread(async () =>
            {
                try
                {
                    await refreshables.Run();
                }
                finally
                {
                    // Runs even when Run throws, so one failed pass does not block every later
                    // tick.
                    mre.Set();
                }
            });
        }

        public void Dispose()
        {
            // Repeat calls do nothing. After disposal, Start returns without touching the disposed
            // timer.
            if (isDisposed)
            {
                return;
            }
            
            timer.Dispose();
            mre.Dispose();
            
            isDisposed = true;
        }
    }

    /// <summary>
    /// Holds the refreshables in registration order and refreshes them one at a time.
    /// </summary>
    public class Refreshables
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly INetworkCheckingManager networkCheckingManager;

        private readonly System.Collections.Generic.List<IRefreshable> refreshables = new System.Collections.Generic.List<IRefreshable>();

        public Refreshables(INetworkCheckingManager networkCheckingManager = null)
        {
            // When no network checker is passed in, one is resolved from the IoC container at
            // construction.
            this.networkCheckingManager = networkCheckingManager ?? IoC.Get<INetworkCheckingManager>();
        }

        public void Register(IRefreshable obj)
        {
            refreshables.Add(obj);
        }

        public async Task Run()
        {
            // Call RefreshAsync() for all refreshables,
            // remove refreshables from list if they threw exception.
            for (var i = 0; i < refreshables.Count; i++)
            {
                try
                {
                    // Each item is awaited before the next starts, so one slow item delays the
                    // rest of the pass.
                    await refreshables[i].RefreshAsync();
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Info(ex, "Refreshable disposed, disabling {Item}", refreshables[i]);
                    // Removing at i shifts the next item into slot i, and the decrement makes the
                    // loop visit that slot next. With A, B, C and A removed, B moves to index 0
                    // and is refreshed right after.
                    refreshables.RemoveAt(i);
                    // Step back to not skip the next item
                    i--;
                }
                catch (Exception ex)
                {
                    // Transient failures keep the item for the next pass. Any other exception is
                    // logged as an error and the item is removed.
                    if (IsTransient(ex))
                    {
                        Log.Debug(ex, "Items: {Item} throw exception, but it can be still refreshed", refreshables[i]);
                        continue;
                    }
                    Log.Error(ex, "Refresh error, disabling {Item}", refreshables[i]);
                    refreshables.RemoveAt(i);
                    // Step back to not skip the next item
                    i--;
                }
            }
        }

        private bool IsTransient(Exception ex)
        {
            if (ex is TimeoutException)
            {
                return true;
            }

            if (ex is System.Net.Http.HttpRequestException)
            {
                // An HTTP failure counts as transient only while the device reports no network
                // connection. With a connection, the same failure disables the item.
                return !networkCheckingManager.CurrentStatus.IsNetworkConnected;
            }

            return false;
        }

        public int ItemsCount => refreshables.Count;
    }
}
