/*
 * Runtime-data metrics fed by two paths: RiderUpdated counts each network rider update per peer,
 * and PollRuntimeDataFinished records the gap between polls. Once at least 20 seconds have passed
 * since the last log, the histogram is summarised with the current rider count, logged at info
 * level and reset. Errors are logged at debug level and never thrown. TimeSpan.Zero serves as the
 * "not yet" marker for both timestamps.
 */
using System;
using NLog;
using Sydenor.Backend.Multiplayer.Metrics.Common;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;

namespace Sydenor.Backend.Multiplayer.Metrics.Basic
{
    public class BasicRuntimeDataMetrics : IRuntimeDataMetrics, IPollMetrics
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Minimum clock span between two logged summaries.
        /// </summary>
        private static readonly TimeSpan LogInterval = TimeSpan.FromSeconds(20);

        private readonly Histogram histogram = new Histogram();
        
        /// <summary>
        /// Zero means no log yet; the first poll only sets it.
        /// </summary>
        private TimeSpan lastLog = TimeSpan.Zero;
        /// <summary>
        /// Zero means no poll yet, so the first poll records no interval; a poll at clock zero
        /// looks the same as no poll.
        /// </summary>
        private TimeSpan lastPoll = TimeSpan.Zero;

        public void RiderUpdated(NetRider rider)
        {
            try
            {
                histogram.AddRiderUpdated(rider.PeerId);
            }
            catch (Exception e)
            {
                Log.Debug(e, "Can not update runtime data statistics");
            }
        }

        /// <summary>
        /// With polls at 1, 11 and 21 s, the first sets the baseline, intervals of 10 and 10 are
        /// recorded, and at 21 the 20 s span is not below LogInterval, so a summary is logged.
        /// </summary>
        public void PollRuntimeDataFinished(TimeSpan clock, int netRidersCount)
        {
            if (lastPoll != TimeSpan.Zero)
            {
                histogram.AddUpdateInterval(clock - lastPoll);
            }
            lastPoll = clock;

            if (lastLog == TimeSpan.Zero)
            {
                lastLog = clock;
                return;
            }

            var interval = clock - lastLog;
            if (interval < LogInterval)
            {
                return;
            }
            
            CreateStatistic(interval, netRidersCount);
            lastLog = clock;
        }

        /// <summary>
        /// Reset runs only after a successful snapshot and log, so if either throws the data keeps
        /// accumulating into the next interval.
        /// </summary>
        private void CreateStatistic(TimeSpan interval, int netRidersCount)
        {
            try
            {
                var runtimeDataHistogram = histogram.Snapshot(netRidersCount);
                Log.Info("Runtime data metric: [Interval: {Interval}, data: {@RuntimeDataHistogram}]",
                    interval,
                    runtimeDataHistogram);
                histogram.Reset();
            }
            catch (Exception e)
            {
                Log.Debug(e, "Can not poll runtime data metric");
            }
        }
    }
}
