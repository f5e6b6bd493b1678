/*
 * Wraps an event header view model and exposes each header value as a new formatter instance built
 * on every property read.
 */
using Sydenor.Backend.Event.Model;
using Sydenor.UI.Common.Formatting;

namespace Sydenor.UI.Event.Content
{
    public class EventHeaderFormatter
    {
        private readonly EventHeaderViewModel data;

        public EventHeaderFormatter(EventHeaderViewModel data)
        {
            this.data = data;
        }

        /// <summary>
        /// With capacity greater than 0 this shows "count/capacity", such as "12/50"; otherwise it
        /// shows the count alone.
        /// </summary>
        public ApiBaseFormatter RegisteredUsers => data.Capacity > 0
            ? new ApiBaseFormatters.RegisteredUsers($"{data.ParticipantsCount}/{data.Capacity}")
            : new ApiBaseFormatters.RegisteredUsers(data.ParticipantsCount);

        /// <summary>
        /// A missing route gives 0, and the cast truncates fractional meters, so 123.9 becomes 123.
        /// </summary>
        public ApiBaseFormatter UpClimb => new ApiBaseFormatters.Climb((int)(data.Route?.AscendedMeters ?? 0));

        public ApiBaseFormatter DistanceDetailed => new ApiBaseFormatters.EventDistanceDetailed(data);
        
        /// <summary>
        /// ShouldShow hides the reward when it is zero or negative; Experience below uses the same
        /// rule.
        /// </summary>
        public ApiBaseFormatters.Coins Coins => new ApiBaseFormatters.Coins(data.Coins)
        {
            ShouldShow = data.Coins > 0
        };

        public ApiBaseFormatters.Experience Experience => new ApiBaseFormatters.Experience(data.Experience)
        {
            ShouldShow = data.Experience > 0
        };

        public ApiBaseFormatter RouteName => new ApiBaseFormatters.EventRoute(data.Route?.Name);
    }
}
