/*
 * Builds display formatters for an event tile from its view model: climb, registered users,
 * distance and coins. Each property creates a new formatter every time it is read.
 */
using Sydenor.Backend.Event.Model;
using Sydenor.UI.Common.Formatting;

namespace Sydenor.UI.Event.Content
{
    public class EventTileFormatter
    {
        private readonly EventTileViewModel data;

        public EventTileFormatter(EventTileViewModel data)
        {
            this.data = data;
        }
        
        public ApiBaseFormatter UpClimb => new ApiBaseFormatters.Climb((int)data.AscendedMeters); 
        /// <summary>
        /// A capacity of zero or less shows the count alone; otherwise it shows count over
        /// capacity, such as "12/50".
        /// </summary>
        public ApiBaseFormatter RegisteredUsers => data.Capacity <= 0
            ? new ApiBaseFormatters.RegisteredUsers(data.RegisteredCount)
            : new ApiBaseFormatters.RegisteredUsers($"{data.RegisteredCount}/{data.Capacity}");
        public ApiBaseFormatter Distance => new ApiBaseFormatters.EventDistance(data);
        /// <summary>
        /// Coins are marked to show only when the amount is positive.
        /// </summary>
        public ApiBaseFormatters.Coins Coins => new(data.Coins)
        {
            ShouldShow = data.Coins > 0
        };
    }
}
