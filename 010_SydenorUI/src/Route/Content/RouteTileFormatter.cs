/*
 * Exposes route tile stats as formatters in the same way as the header formatter, building a fresh
 * one from the tile view model on every read.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Route.Content
{
    public class RouteTileFormatter
    {
        private readonly RouteTileViewModel data;

        public RouteTileFormatter(RouteTileViewModel data)
        {
            this.data = data;
        }

        public ApiBaseFormatter UpClimb => new Climb(data.AscendedMeters);
        public ApiBaseFormatter Length => new Distance(data.DistanceMeters);
        public ApiBaseFormatter Coins => new Coins(data.CoinsForCompletion)
        {
            ShouldShow = data.CoinsForCompletion > 0
        };
        /// <summary>
        /// Passes the whole duration in seconds through TotalSeconds, not just its seconds
        /// component.
        /// </summary>
        public ApiBaseFormatter EstimatedTime => new EstimatedTime(data.EstimatedTime.TotalSeconds);
    }
}
