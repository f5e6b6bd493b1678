/*
 * Captures Unity profiler memory figures and device details into a snapshot, then writes it to the
 * log as a low-memory warning. WithCollectedData must run before Send, because Send reads the
 * snapshot that WithCollectedData stores. Both methods catch exceptions and log a warning instead
 * of throwing. Send only logs and makes no other call.
 */
using System;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.Profiling;

namespace Sydenor.Backend.AnalyticsNew.Basic
{
    public class BasicLowMemoryEventDataCollector : ILowMemoryEventDataCollector
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private int counter;
        /// <summary>
        /// Starts as the struct default: a null DeviceUniqueId and null figures, until
        /// WithCollectedData succeeds.
        /// </summary>
        private LowMemoryEventData lowMemoryEventData;

        public ILowMemoryEventDataCollector WithCollectedData()
        {
            try
            {
                // The Profiler values are byte counts, and realtimeSinceStartup is seconds since
                // the app started; a failure here leaves the previous snapshot in place.
                this.lowMemoryEventData = new LowMemoryEventData
                {
                    Allocated = Profiler.GetTotalAllocatedMemoryLong(),
                    Mono = Profiler.GetMonoUsedSizeLong(),
                    Reserved = Profiler.GetTotalReservedMemoryLong(),
                    DeviceUniqueId = SystemInfo.deviceUniqueIdentifier,
                    DeviceSessionTime = Time.realtimeSinceStartup
                };
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Data for low memory event cannot be collected");
            }

            return this;
        }
        
        public void Send()
        {
            try
            {
                // If WithCollectedData never succeeded, DeviceUniqueId is null; the exception from
                // this Length check lands in the catch below, and only a warning is logged.
                if (this.lowMemoryEventData.DeviceUniqueId.Length > 0)
                {
                    if (this.lowMemoryEventData.Allocated != null)
                    {
                        this.lowMemoryEventData.DeviceSessionCount = counter;
                        // The @ in the placeholder makes NLog log the struct's properties as
                        // structured data instead of calling ToString.
                        Log.Warn("Performance | Low Memory : {@LowMemoryEventData}", lowMemoryEventData);
                    }
                }    
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Data for low memory event cannot be collected and send.");
            }
        }

        /// <summary>
        /// Nullable fields let an unset figure show as null rather than as zero.
        /// </summary>
        private struct LowMemoryEventData
        {
            public long? Allocated { get; set; }
            public long? Mono { get; set; }
            public long? Reserved { get; set; }
            public string DeviceUniqueId { get; set; }
            public int? DeviceSessionCount { get; set; }
            public double? DeviceSessionTime { get; set; }
        }
    }
}
