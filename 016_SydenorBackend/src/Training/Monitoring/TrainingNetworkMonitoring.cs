/*
 * Tracks network connectivity during a training and reports it to analytics together with
 * multiplayer session figures. The constructor reads the current status and subscribes on the UI
 * thread. Each status change updates a disconnect count and the accumulated offline time. Send
 * adds any still-open offline interval, then fills and sends one event through the data-event
 * collector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using MPCommon.Model;
using Sydenor.Backend.AnalyticsNew.Training;
using Sydenor.Backend.Network.Monitoring;
using Sydenor.Backend.NetworkChecking;
using PeldaRia.Analytics;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Training.Monitoring
{
    public class TrainingNetworkMonitoring : ITrainingNetworkMonitoring, IHandle<NetworkStatusChangedMessage>
    {
        private static readonly string NoReasons = "No reasons";

        private readonly ITrainingNetworkMonitoringDataEventCollector trainingNetworkMonitoringDataEventCollector;
        private readonly IMpSessionMonitor mpSessionMonitor;
        private readonly IClock clock;

        /// <summary>
        /// Counts only transitions from connected to disconnected; being offline at construction
        /// adds nothing here.
        /// </summary>
        private int disconnectNetCount;

        private bool connected;
        /// <summary>
        /// Latches true once any connected status is seen. If none is ever seen, Send reports the
        /// network offline time as -1.
        /// </summary>
        private bool wasConnected;

        private TimeSpan sumOfflineTime = TimeSpan.Zero;
        /// <summary>
        /// The start of the current offline interval; it is meaningful only while connected is
        /// false.
        /// </summary>
        private TimeSpan disconnectionTime = TimeSpan.Zero;

        public TrainingNetworkMonitoring(IAnalyticEventManager analyticEventManager, IEventAggregator messenger,
            IMpSessionMonitor mpSessionMonitor)
        {
            // The clock and the network manager come from the IoC container, and a missing one
            // throws ArgumentException.
            clock = IoC.Get<IClock>();
            if (clock == null)
                throw new ArgumentException($"{nameof(IClock)} is null in {nameof(TrainingNetworkMonitoring)}.");

            var nwm = IoC.Get<INetworkCheckingManager>();
            if (nwm == null)
                throw new ArgumentException($"{nameof(NetworkCheckingManager)} is null in {nameof(TrainingNetworkMonitoring)}.");

            this.mpSessionMonitor = mpSessionMonitor ?? throw new ArgumentException($"{nameof(IMpSessionMonitor)} is null in {nameof(TrainingNetworkMonitoring)}.");
            trainingNetworkMonitoringDataEventCollector = new TrainingNetworkMonitoringDataEventCollector(analyticEventManager);

            // Starting offline opens an offline interval at once, so that time enters the sum even
            // though it counts no disconnect.
            connected = nwm.CurrentStatus.IsNetworkConnected;
            if (!connected)
            {
                disconnectionTime = clock.Now;
            }

            wasConnected = nwm.CurrentStatus.IsNetworkConnected;

            messenger.SubscribeBeginOnUIThread(this);
        }


        public void Send(Guid activityId)
        {
            var reason = DisconnectReasonsForAnalytics(mpSessionMonitor.DisconnectReasons);

            // While still offline, adds the time from the last disconnect up to now.
            if (!connected)
                sumOfflineTime = sumOfflineTime.Add(clock.Now - disconnectionTime);

            // Multiplayer offline time is -1 when the session never connected successfully, and an
            // empty reason string is replaced by "No reasons".
            trainingNetworkMonitoringDataEventCollector
                .WithActivityId(activityId.ToString())
                .WithMpSuccessConnectionCount(this.mpSessionMonitor.SuccessfulConnectCount)
                .WithMpFailedConnectionCount(this.mpSessionMonitor.DisconnectCount)
                .WithMpMaxLatency(this.mpSessionMonitor.MaxLatency)
                .WithMpAvgLatency(this.mpSessionMonitor.AvgLatency)
                .WithMpOfflineTime(mpSessionMonitor.SuccessfulConnectCount == 0
                    ? -1.0 : mpSessionMonitor.TotalOfflineTime.TotalSeconds)
                .WithDisconnectReason(!string.IsNullOrEmpty(reason) ? reason : NoReasons)
                .WithDisconnectNetCount(disconnectNetCount)
                .WithNetworkOfflineTime(!wasConnected ? -1 : sumOfflineTime.TotalSeconds)
                .SendAsync()
                .AsyncCall();
        }

        /// <summary>
        /// Only transitions matter. Going offline while connected counts one disconnect and stamps
        /// the time; coming online while disconnected adds the elapsed time. A repeated message
        /// with the same status changes nothing. For example, offline at 10 s and online at 25 s
        /// gives one disconnect and 15 s offline.
        /// </summary>
        public void NetworkStatusChanged(NetworkStatusChangedMessage message)
        {
            if (!message.Status.IsNetworkConnected)
            {
                if (connected)
                {
                    disconnectNetCount++;
                    disconnectionTime = clock.Now;
                }
            }
            else
            {
                if (!connected)
                {
                    sumOfflineTime = sumOfflineTime.Add(clock.Now - disconnectionTime);
                }
            }

            connected = message.Status.IsNetworkConnected;
            if (connected)
                wasConnected = true;
        }

        void IHandle<NetworkStatusChangedMessage>.Handle(NetworkStatusChangedMessage message)
        {
            NetworkStatusChanged(message);
        }

        /// <summary>
        /// Writes each entry as its enum name, a colon and its count, in dictionary order,
        /// separated by commas, then drops the trailing comma. Two entries counted 2 and 1 give two
        /// name:count pairs joined by one comma. An empty dictionary yields an empty string.
        /// </summary>
        public static string DisconnectReasonsForAnalytics(Dictionary<DisconnectedReasonType, int> disconnectReasons)
        {
            string reasons = disconnectReasons.Aggregate(string.Empty,
                (current, kv) => current + $"{Enum.GetName(typeof(DisconnectedReasonType), kv.Key)}:{kv.Value},");

            if (reasons.EndsWith(","))
                reasons = reasons.Remove(reasons.Length - 1);

            return reasons;
        }
    }
}
