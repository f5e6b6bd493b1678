namespace Sydenor.Backend.Logging.Datadog.V2.Model
{
    public enum MetricSeriesType
    {
        /// <summary>
        /// Unspecified metric type
        /// </summary>
        Unspecified = 0,
		
        /// <summary>
        /// Count of received, collected events
        /// </summary>
        Count = 1,
		
        /// <summary>
        /// Rate and Gauge follow the metric series type codes used by Datadog.
        /// </summary>
        Rate = 2,
		
        Gauge = 3,
    }
}
