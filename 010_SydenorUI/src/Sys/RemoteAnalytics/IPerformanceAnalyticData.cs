/*
 * Supplies graphics quality status and training FPS data for performance analytics.
 */
using Sydenor.Backend.Training.Analytics;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public interface IPerformanceAnalyticData
    {
        IGraphicsQualityStatus GetGraphicsQualityStatus();
        TrainingAnalyticsFpsData GetTrainingFpsData();
    }
}
