/*
 * Keeps a list of pollable metrics and drives them from the runtime-data poll loop.
 * CreateRuntimeDataStatistics lazily creates a single BasicRuntimeDataMetrics and returns it to
 * every caller. PollRuntimeData passes the injected clock's time and the net rider count to every
 * registered poller. Failures while polling are logged at debug level and never propagate to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Multiplayer.Metrics.Basic
{
    public class BasicMultiplayerMetricsManager : IMultiplayerMetricsManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly IClock clock;
        private readonly List<IPollMetrics> pollMetrics = new List<IPollMetrics>();

        public BasicMultiplayerMetricsManager(IClock clock)
        {
            this.clock = clock;
        }
        
        /// <summary>
        /// The first call creates and registers the instance, and later calls return that same one,
        /// so all rider updates feed one histogram.
        /// </summary>
        public IRuntimeDataMetrics CreateRuntimeDataStatistics()
        {
            var statistics = (IPollMetrics)pollMetrics.FirstOrDefault(s => s is IRuntimeDataMetrics);
            if (statistics == null)
            {
                statistics = new BasicRuntimeDataMetrics();
                pollMetrics.Add(statistics);
            }
            return (IRuntimeDataMetrics)statistics;
        }

        /// <summary>
        /// An exception from one poller ends the loop, so later pollers miss that round.
        /// </summary>
        public void PollRuntimeData(int netRidersCount)
        {
            try
            {
                foreach (var statistic in pollMetrics)
                {
                    statistic.PollRuntimeDataFinished(clock.Now, netRidersCount);
                }
            }
            catch (Exception e)
            {
                Log.Debug(e, "Can not update multiplayer metrics");
            }
        }
    }
}
