using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Career.Levels
{
    /// <summary>
    /// OK; this should have been "CareerLevelData"; i don't know why they changed it, but the proper naming is too ingrained into the codebase
    /// that would be more productive to proceed with the flow.
    /// </summary>
    [Serializable]
    public class CareerMainLevelData : CareerLevelBase
    {
        [JsonPropertyName("color")] public string Color;
        /// <summary>
        /// Sub-levels; the first one sets the main level's entry threshold.
        /// </summary>
        [JsonPropertyName("sublevels")] public List<CareerLevelData> Sublevels;
    }

    public static class CareerMainLevelDataExtension
    {
        /// <summary>
        /// A null or empty sublevel list gives 0.
        /// </summary>
        public static int Experience(this CareerMainLevelData thiz) => thiz.Sublevels?.FirstOrDefault()?.Experience ?? 0;
     }
}
