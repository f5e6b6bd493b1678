using PeldaRia.GeoMaths;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Career;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Training.Riders.Settings
{
    /// <summary>
    /// Represents settings specific to an artificial rider - for example, route speed(based on route spline), ftp, min/max speed, ...
    /// </summary>
    public class ArtificialRiderSettings : RiderSettings
    {
        /// <summary>
        /// Path the rider follows; RouteMaxSpeed limits its speed along that path.
        /// </summary>
        public Trajectory Route;
        public IRouteMaxSpeed RouteMaxSpeed;
    }
}
