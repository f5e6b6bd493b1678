/*
 * Holds a career histogram as two JSON-mapped lists of doubles, read from "levels" and
 * "percentile".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Career.Histogram
{
    public class CareerHistogramData
    {
        [JsonPropertyName("levels")] public List<double> Levels;
        [JsonPropertyName("percentile")] public List<double> Percentiles;
    }
}
