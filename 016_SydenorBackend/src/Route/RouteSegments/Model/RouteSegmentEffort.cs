/*
 * Converts one contract effort into a rider, an avatar setup, a jersey color, an effort type, a
 * time and a per-attribute time series. The time series arrives as a Base64 string of gzip data;
 * it is decompressed and then parsed as JSON into lists of doubles keyed by SydenorAttribute. Any
 * exception thrown here reaches the caller, and RouteSegment logs such failures and drops the
 * effort.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sydenor.Backend.Route.RouteSegments.Model
{
    public class RouteSegmentEffort
    {
        public RouteSegmentEffortRider Rider { get; }
        public UserAvatarSetup AvatarSetup { get; }
        public string JerseyColor { get; }
        public RouteSegmentEffortType Type { get; }
        public double TimeInSeconds { get; }
        /// <summary>
        /// Has a setter, so the decoded series can be replaced after construction.
        /// </summary>
        public IReadOnlyDictionary<SydenorAttribute, List<double>> Timeseries { get; set; }

        public RouteSegmentEffort(RouteSegmentEffortContractData container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            Rider = new RouteSegmentEffortRider(container.User);

            // A missing avatar setup falls back to default values for PresetId and Parts.
            AvatarSetup = new UserAvatarSetup
            {
                PresetId = container.AvatarSetup?.PresetId ?? default,
                Parts = container.AvatarSetup?.Parts?.Select(p => p.ToAvatarPart()).ToList() ?? new List<AvatarPart>(),
            };

            // Left null when the contract has no avatar setup, even though AvatarSetup itself is
            // filled with defaults.
            JerseyColor = container.AvatarSetup?.PresetColor;
            Type = container.Type;
            TimeInSeconds = container.TimeInSeconds;
            var decompressedTimeseries = EncoderUtils.FromBase64GzipString(container.Timeseries);
            Timeseries =
                JsonUtils.ToObject<Dictionary<SydenorAttribute, List<double>>>(decompressedTimeseries);
        }
    }
}
