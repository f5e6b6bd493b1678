/*
 * Wraps a route header view model and exposes each stat as an ApiBaseFormatter; every property
 * builds a new formatter from the current data each time it is read.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

namespace Sydenor.UI.Route.Content
{
    public class RouteHeaderFormatter
    {
        private readonly RouteHeaderViewModel data;

        public RouteHeaderFormatter(RouteHeaderViewModel data)
        {
            this.data = data;
        }

        public ApiBaseFormatter Length => new Distance(data.DistanceMeters);
        /// <summary>
        /// The cast to int drops any fractional part of the ascent by truncation, e.g. 123.9
        /// becomes 123.
        /// </summary>
        public ApiBaseFormatter UpClimb => new Climb((int)data.AscendedMeters);
        public ApiBaseFormatter CountryCode => new CountryCode(data.CountryCodeIso, true);
        public ApiBaseFormatter Rating => new Rating((float)data.Rating, data.RatingsCount);
        /// <summary>
        /// Hidden when the completion reward is zero or negative.
        /// </summary>
        public ApiBaseFormatter Coins => new Coins(data.CoinsForCompletion)
        {
            ShouldShow = data.CoinsForCompletion > 0
        };
        public ApiBaseFormatter PersonalRecord => new PersonalBest(data.PersonalRecordSeconds);
        public ApiBaseFormatter EstimatedTime => new EstimatedTime(data.EstimatedTimeSeconds);
    }
}
