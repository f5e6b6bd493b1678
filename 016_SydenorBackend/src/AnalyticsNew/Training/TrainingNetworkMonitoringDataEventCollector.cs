/*
 * Collects multiplayer and network statistics for one training activity and sends them as a
 * versioned analytics event. Each With method records its value twice: as a named parameter on the
 * event collector, and in a private struct used only for the log line after sending. Callers chain
 * With calls and then await SendAsync. SendAsync sends only when some parameters exist and
 * activity_id has a value.
 */
using System;
using System.Threading.Tasks;
using PeldaRia.Analytics;
using PeldaRia.Logging;

namespace Sydenor.Backend.AnalyticsNew.Training
{
    public class TrainingNetworkMonitoringDataEventCollector : ITrainingNetworkMonitoringDataEventCollector
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private readonly IAnalyticEventDataCollector eventDataCollector;
        private TrainingNetworkMonitoringEventData trainingNetworkMonitoringEventData;
        
        public TrainingNetworkMonitoringDataEventCollector(IAnalyticEventManager analyticEventManager)
        {
            // A null manager and a null collector both end in an ArgumentNullException that names
            // the manager.
            var collector = analyticEventManager?.CreateEventDataCollector("activity_network_event");
            this.eventDataCollector = collector ?? throw new ArgumentNullException(nameof(analyticEventManager));
            // Tags the event with the version string before any parameter is added.
            this.eventDataCollector.WithVersion("1-0-1");
            trainingNetworkMonitoringEventData = new TrainingNetworkMonitoringEventData();
        }

        public ITrainingNetworkMonitoringDataEventCollector WithActivityId(string activityId)
        {
            this.eventDataCollector.WithParameterValue("activity_id", activityId);
            trainingNetworkMonitoringEventData.ActivityId = activityId;
            // The activity id also becomes the event's unique id. SendAsync requires activity_id,
            // so this call must come before sending or nothing is sent.
            this.eventDataCollector.WithUniqueId(activityId);
            return this;
        }
        
        public ITrainingNetworkMonitoringDataEventCollector WithMpSuccessConnectionCount(int count)
        {
            this.eventDataCollector.WithParameterValue("mp_success_count", count);
            trainingNetworkMonitoringEventData.MpSuccessConnectionCount = count;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithMpFailedConnectionCount(int count)
        {
            this.eventDataCollector.WithParameterValue("mp_failed_count", count);
            trainingNetworkMonitoringEventData.MpFailedConnectionCount = count;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithMpOfflineTime(double time)
        {
           this.eventDataCollector.WithParameterValue("mp_offline_time_second", time);
           trainingNetworkMonitoringEventData.MpOfflineTime = time;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithMpMaxLatency(int latency)
        {
            this.eventDataCollector.WithParameterValue("mp_latency_max", latency);
            trainingNetworkMonitoringEventData.MpMaxLatency = latency;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithMpAvgLatency(double latency)
        {
            this.eventDataCollector.WithParameterValue("mp_latency_avg", latency);
            trainingNetworkMonitoringEventData.MpAvgLatency = latency;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithDisconnectReason(string reason)
        {
            this.eventDataCollector.WithParameterValue("mp_disconnect_reasons", reason);
            trainingNetworkMonitoringEventData.DisconnectReasons = reason;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithDisconnectNetCount(int count)
        {
            this.eventDataCollector.WithParameterValue("network_disconnect_count", count);
            trainingNetworkMonitoringEventData.DisconnectNetCount = count;
            return this;
        }

        public ITrainingNetworkMonitoringDataEventCollector WithNetworkOfflineTime(double time)
        {
           this.eventDataCollector.WithParameterValue("network_offline_time_second", time);
           trainingNetworkMonitoringEventData.NetworkOfflineTime = time;
            return this;
        }
        
        public async Task SendAsync()
        {
            try
            {
                // When activity_id is missing or empty, sending is skipped without any log entry.
                if (eventDataCollector.HasParams && this.eventDataCollector.ContainsAndHasValue("activity_id"))
                {
                    // The info line is written only after the send completes, so a failed send is
                    // reported by the catch below instead.
                    await eventDataCollector.SendAsync();
                    Log.Info("Performance | Training Network Monitoring: {@TrainingNetworkMonitoringEventData}", trainingNetworkMonitoringEventData);
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and not rethrown, so callers awaiting SendAsync do not see
                // a failure.
                Log.Warn(exception, "Data for training network monitoring event cannot be collected and send.");
            }
        }

        /// <summary>
        /// The struct is held in a field, so each With call updates it in place and values build up
        /// across calls; a later call to the same With method overwrites the earlier value.
        /// </summary>
        private struct TrainingNetworkMonitoringEventData
        {
            public string ActivityId { get; set; }
            public int MpSuccessConnectionCount { get; set; }
            public int MpFailedConnectionCount { get; set; }
            public double MpOfflineTime { get; set; }
            public int MpMaxLatency { get; set; }
            public double MpAvgLatency { get; set; }
            public string DisconnectReasons { get; set; }
            public int DisconnectNetCount { get; set; }
            public double NetworkOfflineTime { get; set; }
        }
    }
}
