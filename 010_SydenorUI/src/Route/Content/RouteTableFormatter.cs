/*
 * Exposes fields of a RouteTableViewModel as ApiBaseFormatter instances; every getter creates a
 * fresh formatter from the wrapped model on each read.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using PeldaRia.Maths;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Route.Content
{
    /// <summary>
    /// Allows to easily format props from <see cref="Backend.Route.Model.RouteTableViewModel"/>
    /// </summary>
    public class RouteTableFormatter
    {
        private readonly RouteTableViewModel data;

        public RouteTableFormatter(RouteTableViewModel data)
        {
            this.data = data;
        }

        /// <summary>
        /// The int cast truncates AscendedMeters, so 123.9 metres is formatted as 123.
        /// </summary>
        public ApiBaseFormatter UpClimb => new Climb((int)data.AscendedMeters);
        
        /// <summary>
        /// Both slope getters use the Slope type and differ only in the value and the key passed to
        /// SetLocalazyKey.
        /// </summary>
        public ApiBaseFormatter AvgSlope => new Slope(data.AvgPercent).SetLocalazyKey("RouteDetailTableAvgSlope");
        
        public ApiBaseFormatter MaxSlope => new Slope(data.MaxPercent).SetLocalazyKey("RouteDetailTableMaxSlope");

        public ApiBaseFormatter CountryCode => new CountryCode(data.CountryCodeIso, true);
        public ApiBaseFormatter Rating => new Rating((float)data.Rating, data.RatingsCount);
        public ApiBaseFormatter VideoQuality => new VideoQuality(data);
        public ApiBaseFormatter OnlineUsers => new OnlineUsers(data.OnlineRidersCount);
    }
}
