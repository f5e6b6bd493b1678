/*
 * Declares a fluent collector for a training network-monitoring event. Each With method takes one
 * measurement and returns the collector so calls chain, and SendAsync ends the chain.
 */
using System.Threading.Tasks;

namespace Sydenor.Backend.AnalyticsNew.Training
{
    public interface ITrainingNetworkMonitoringDataEventCollector
    {
        public ITrainingNetworkMonitoringDataEventCollector WithActivityId(string activityId);
        public ITrainingNetworkMonitoringDataEventCollector WithMpSuccessConnectionCount(int count);
        public ITrainingNetworkMonitoringDataEventCollector WithMpFailedConnectionCount(int count);
        public ITrainingNetworkMonitoringDataEventCollector WithMpOfflineTime(double time);
        /// <summary>
        /// Max latency is an int, while average latency and both offline times are doubles.
        /// </summary>
        public ITrainingNetworkMonitoringDataEventCollector WithMpMaxLatency(int latency);
        public ITrainingNetworkMonitoringDataEventCollector WithMpAvgLatency(double latency);
        public ITrainingNetworkMonitoringDataEventCollector WithDisconnectReason(string reason);
        public ITrainingNetworkMonitoringDataEventCollector WithDisconnectNetCount(int count);
        public ITrainingNetworkMonitoringDataEventCollector WithNetworkOfflineTime(double time);
        
        public Task SendAsync();
    }
}
