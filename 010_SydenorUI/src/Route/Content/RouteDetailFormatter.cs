/*
 * Wraps a RouteDetail and exposes its overview's ascent and distance as Climb and Distance
 * formatters; each property read builds a new formatter from the wrapped data.
 */
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.Formatting;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using PeldaRia.Maths;
using PeldaRia.Utils.Units;

namespace Sydenor.UI.Route.Content
{
    /// <summary>
    /// Allows to easily format props from <see cref="Backend.Route.Detail.RouteDetail"/>
    /// </summary>
    public class RouteDetailFormatter
    {
        private readonly RouteDetail data;

        public RouteDetailFormatter(RouteDetail data)
        {
            this.data = data;
        }

        public ApiBaseFormatter UpClimb =>
            new Climb(data.RouteOverview.AscendedMeters);

        public ApiBaseFormatter Length =>
            new Distance(data.RouteOverview.DistanceMeters);
    }
}
