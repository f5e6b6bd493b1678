using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Point of the geometry of a world route.
    /// </summary>
    [Serializable]
    public class RouteGeometryPointWorldRouteContractData
    {
        /// <summary>
        /// Latitude and longitude are doubles, so points keep full precision.
        /// </summary>
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Distance along the route; with altitude it gives the elevation profile.
        /// </summary>
        public double Distance { get; set; }

        public double Altitude { get; set; }
    }
}
