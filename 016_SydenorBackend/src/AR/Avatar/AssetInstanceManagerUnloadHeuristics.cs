/*
 * Hands asset ids that are no longer used to the unloadAction callback, timed by
 * UnloadingStrategy. MarkUnusedPrefab either unloads at once (Immediate) or queues the id with its
 * time, and MarkPrefabUsage takes it back out. A loop started in the constructor drains old
 * entries only under OlderThan. Under None, entries wait for UnloadUnusedAssets or Clear. One lock
 * guards the queue and strategy changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.AR.Avatar
{
    [SuppressMessage("ReSharper", "RedundantAutoPropertyInitializer")]
    [SuppressMessage("ReSharper", "RedundantLogicalConditionalExpressionOperand")]
    [SuppressMessage("ReSharper", "ConditionalTernaryEqualBranch")]
    public class AssetInstanceManagerUnloadHeuristics
    {
        /// <summary>
        /// Manual, LinearTime and UsageCount share values with None, Immediate and OlderThan, so
        /// they select the same behaviour, and ToString on such a value may return either name.
        /// </summary>
        public enum UnloadingStrategyType
        {
            None,
            Immediate,
            OlderThan,

            // The names the debug bar's strategy list uses for the same strategies.
            Manual = None,
            LinearTime = Immediate,
            UsageCount = OlderThan
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly object lck = new object();

        private readonly Action<string> unloadAction;

        private UnloadingStrategyType unloadingStrategy;

        /// <summary>
        /// Entries are appended in call order with the time they were marked, so the head is the
        /// oldest. An id marked twice appears twice and can be unloaded twice.
        /// </summary>
        private Queue<(string asset, TimeSpan usage)> queue = new Queue<(string, TimeSpan)>();

        public AssetInstanceManagerUnloadHeuristics(Action<string> unloadAction)
        {
            this.unloadAction = unloadAction;

            UnloadingStrategy = UnloadingStrategyType.None;
            CheckInterval = TimeSpan.FromMilliseconds(100);
            UnloadOlderThan = TimeSpan.FromSeconds(60);

            // Update runs synchronously up to its first await, so CheckInterval must be set before
            // it. A zero delay completes at once, and the loop would then never return to the
            // constructor.
            Update();
        }

        public TimeSpan CheckInterval { get; set; }

        public TimeSpan UnloadOlderThan { get; set; }

        public UnloadingStrategyType UnloadingStrategy
        {
            get => unloadingStrategy;
            set
            {
                // Setting the current value does nothing, so selecting Immediate again does not
                // flush the queue again.
                if (value == unloadingStrategy)
                    return;

                lock (lck)
                {
                    unloadingStrategy = value;

                    //if we switch to immediate...unlaod all we have! (are we unloading currently used assets? Who cares)
                    if (value == UnloadingStrategyType.Immediate)
                    {
                        UnloadUnusedAssets();
                    }
                }
            }
        }

        public void MarkUnusedPrefab(string assetId)
        {
            if (UnloadingStrategy == UnloadingStrategyType.Immediate)
            {
                unloadAction(assetId);
                return;
            }

            Enqueue(assetId, Clock.Now);
        }

        public void MarkPrefabUsage(string assetId)
        {
            // Removes every queued entry for the id, keeping the order of the rest, so an asset
            // back in use is not unloaded.
            Remove(assetId);
        }

        public void UnloadUnusedAssets()
        {
            Log.Info("Unloading unused garage assets...");
            lock (lck)
            {
                queue.Select(x => x.asset)
                    .ForEach(x =>
                    {
                        unloadAction(x);
                    });
                queue.Clear();
            }
        }

        /// <summary>
        /// Drops the queued entries without calling unloadAction.
        /// </summary>
        public void Clear()
        {
            lock (lck)
            {
                queue.Clear();
            }
        }

        /// <summary>
        /// The loop has no exit condition. It rereads CheckInterval on each pass.
        /// </summary>
        private async void Update()
        {
            while (true)
            {
                if (UnloadingStrategy == UnloadingStrategyType.OlderThan)
                {
                    lock (lck)
                    {
                        // With UnloadOlderThan at 60 s, entries marked at 10 s and 50 s, and a
                        // check at 75 s, the first (65 s) is unloaded and the loop stops at the
                        // second (25 s).
                        while (queue.Count > 0 && Clock.Since(Oldest()) > UnloadOlderThan)
                        {
                            var (asset, _) = queue.Dequeue();
                            unloadAction(asset);
                        }
                    }
                }

                await Task.Delay(CheckInterval);
            }
        }

        private void Enqueue(string assetId, TimeSpan lastUsage)
        {
            lock (lck)
            {
                queue.Enqueue((assetId, lastUsage));
            }
        }

        private void Remove(string assetId)
        {
            lock (lck)
            {
                queue = new Queue<(string, TimeSpan)>(queue.Where(x => x.asset != assetId));
            }
        }

        private TimeSpan Oldest()
        {
            lock (lck)
            {
                // Update checks Count first, so this empty branch is not reached from there.
                return queue.Count == 0 ? Clock.Now : queue.First().usage;
            }
        }
    }
}
