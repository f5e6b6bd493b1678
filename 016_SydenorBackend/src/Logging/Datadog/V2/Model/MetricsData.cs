/*
 * Data types serialized with System.Text.Json into a metrics series payload: a list of named
 * series, each with tags, a unit and timestamped points.
 */
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Logging.Datadog.V2.Model
{
    public class MetricsData
    {
        [JsonPropertyName("series")]
        public MetricsSeriesData[] Series { get; set; }
    }
    
    public class MetricsSeriesData
    {
        /// <summary>
        /// Nullable, so an unset interval stays null rather than becoming zero.
        /// </summary>
        [JsonPropertyName("interval")]
        public long? Interval { get; set; }
        
        [JsonPropertyName("type")]
        public int Type { get; set; }
        
        [JsonPropertyName("metric")]
        public string Name { get; set; }

        [JsonPropertyName("tags")]
        public string[] Tags { get; set; }
        
        [JsonPropertyName("unit")]
        public string Unit { get; set; }
        
        [JsonPropertyName("source_type_name")]
        public string SourceTypeName { get; set; }
        
        [JsonPropertyName("points")]
        public MetricsSeriesPointsData[] Points { get; set; }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the Tags array with the original. Points
        /// is nulled so the copy starts without points.
        /// </summary>
        public MetricsSeriesData Clone()
        {
            var res = (MetricsSeriesData) MemberwiseClone();
            res.Points = null;
            return res;
        }
    }
    
    public class MetricsSeriesPointsData
    {
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; set; }
        
        [JsonPropertyName("value")]
        public double Value { get; set; }
    }
}
