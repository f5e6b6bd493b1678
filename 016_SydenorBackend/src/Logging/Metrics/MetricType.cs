/*
 * Fps is the only member, so it is 0 and the default.
 */
namespace Sydenor.Backend.Logging.Metrics
{
    public enum MetricType
    {
        Fps,
    }
}
