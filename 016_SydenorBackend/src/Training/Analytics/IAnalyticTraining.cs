/*
 * Contract a training implements to supply its analytics data, analytic type and moving time.
 */
namespace Sydenor.Backend.Training.Analytics
{
    public interface IAnalyticTraining
    {
        MainTrainingActivityAnalyticsData GetAnalyticsData();

        AnalyticTrainingType AnalyticTrainingType { get; }

        double MovingTime { get; }
    }
}
