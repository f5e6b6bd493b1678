/*
 * JSON models of a part's physical properties: a weight and two piecewise-linear splines. Each
 * spline is a list of points pairing a slope with a value, and the lists have no default, so they
 * stay null when absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class LinearSplinePointData
    {
        /// <summary>
        /// Read from the JSON field "slopePercent" and stored as sent, with no conversion.
        /// </summary>
        [JsonPropertyName("slopePercent")]
        public double Slope { get; set; }
        [JsonPropertyName("value")]
        public double Value { get; set; }
    }
    
    
    public class PhysicalPropertiesData
    {
        [JsonPropertyName("weight")]
        public double Weight { get; set; }
        [JsonPropertyName("cdaSplineParams")]
        public List<LinearSplinePointData> CdaSpline { get; set; }
        [JsonPropertyName("pteSplineParams")]
        public List<LinearSplinePointData> PteSpline { get; set; }
    }
  
}
