/*
 * Reports automatic graphics quality analysis: whether data exists, the change count and the
 * durations.
 */
namespace Sydenor.Backend.Training.Analytics
{
    public interface IGraphicsQualityStatus
    {
        bool HasAutoQualityAnalyzedData();
        int AutoQualityChangeCount { get; }

        double[] AutoQualityDurations { get; }
    }
}
