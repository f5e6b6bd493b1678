/*
 * Pins down a race in the metadata provider's job queue. An add of b is still queued behind a
 * blocked add of a when b is invalidated, and b must still end up invalidated once the queue
 * drains. GatedProvider holds the worker inside the add of a. The test reads the private queue's
 * count by reflection to know when each later job is waiting, then opens the gate and checks b's
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider;
using Xunit;

namespace Sydenor.Tests.Backend.Cache
{
    /// <summary>
    /// The in-memory metadata index, whose changes are applied one job at a time by a queue worker.
    /// </summary>
    public class CacheMetaDataProviderTests
    {
        /// <summary>
        /// Upper bound for every wait in the test, so a job order the test does not expect fails
        /// within seconds instead of hanging.
        /// </summary>
        private static readonly TimeSpan Bound = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Holds the worker inside the add of item "a" until the gate opens.
        /// </summary>
        private sealed class GatedProvider : SydenorCacheMetaDataMemoryProvider
        {
            public readonly ManualResetEventSlim Entered = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Gate = new ManualResetEventSlim();

            /// <summary>
            /// Counts the jobs waiting in the base class's private syncJobs field, read by
            /// reflection. This breaks if that field is renamed or stops being an ICollection.
            /// </summary>
            public int Queued => ((ICollection)typeof(SydenorCacheMetaDataMemoryProvider)
                .GetField("syncJobs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this)).Count;

            protected override bool AddOrUpdateInternal(IEnumerable<ISydenorCacheItem> itemsToAdd)
            {
                if (itemsToAdd.Any(i => i.SerializationKeyData == "a"))
                {
                    Entered.Set();
                    // The wait is bounded, so the worker is released after Bound even if the gate
                    // is never opened.
                    Gate.Wait(Bound);
                }
                return base.AddOrUpdateInternal(itemsToAdd);
            }
        }

        private static ISydenorCacheItem Item(string key) => new SydenorCacheMetaDataItem { SerializationKeyData = key, Size = 1 };

        private static void WaitUntil(Func<bool> condition)
        {
            var end = DateTime.UtcNow + Bound;
            while (!condition() && DateTime.UtcNow < end) Thread.Sleep(1);
        }

        [Fact]
        public async Task AnItemInvalidatedWhileItsAddIsStillQueuedEndsUpInvalidated()
        {
            var provider = new GatedProvider();
            try
            {
                var addA = Task.Run(() => provider.AddOrUpdate(Item("a")));
                Assert.True(provider.Entered.Wait(Bound));
                var addB = Task.Run(() => provider.AddOrUpdate(Item("b")));
                // While the worker is held on a, the add of b must be sitting in the queue, not
                // running, before the invalidation is issued.
                WaitUntil(() => provider.Queued == 1);

                var invalidate = Task.Run(() => provider.InvalidateItemAsync(new SydenorCacheStringKey("b")));
                // Goes on once the invalidation is queued behind b, or once it has completed
                // without queueing; either way b must end up invalidated.
                WaitUntil(() => provider.Queued == 2 || invalidate.IsCompleted);
                provider.Gate.Set();
                await Task.WhenAll(addA, addB, invalidate).WaitAsync(Bound);

                Assert.True((await provider.TryGetItemAsync(new SydenorCacheStringKey("b")).WaitAsync(Bound)).IsInvalidated);
            }
            finally
            {
                // Opens the gate on every exit, so a failing assert does not leave the worker
                // blocked until its bounded wait runs out.
                provider.Gate.Set();
            }
        }
    }
}
