/*
 * Interval names, as strings, for in-queue and resolved timing.
 */
namespace Sydenor.Backend.Logging.Metrics
{
    public static class MetricConstants
    {
        public static class Intervals
        {
            public const string InQueue = "InQueueTime";
            public const string Resolving = "ResolvedAt";
        }
    }
}
