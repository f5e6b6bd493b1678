/*
 * Sends performance analytics per training session: a video event built from frame-rate monitoring
 * and player data, and an activity event built from frame-rate monitoring and
 * IPerformanceAnalyticData.
 */
using System;
using System.Threading.Tasks;
using Sydenor.UI.Training.Monitoring;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IPerformanceAnalyticsManager
    {
        Task SendVideoPerformanceAnalyticsAsync(
            ITrainingFrameRateMonitoring frameRateMonitoring,
            IVideoPlayerAnalyticsData videoPlayer,
            Guid trainingSessionId);

        Task SendActivityPerformanceEventAsync(
            ITrainingFrameRateMonitoring trainingFrameRateMonitoring,
            IPerformanceAnalyticData analyticsData,
            Guid trainingSessionId);
    }
}
