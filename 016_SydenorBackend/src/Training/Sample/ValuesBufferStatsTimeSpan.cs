/*
 * Window lengths for buffer statistics, in ascending order from three seconds to twenty minutes.
 */
namespace Sydenor.Backend.Training.Sample
{
    public enum ValuesBufferStatsTimeSpan
    {
        TimeSpan3Seconds,
        TimeSpan5Seconds,
        TimeSpan10Seconds,
        TimeSpan30Seconds,
        TimeSpan1Minute,
        TimeSpan5Minutes,
        TimeSpan20Minutes
    }
}
