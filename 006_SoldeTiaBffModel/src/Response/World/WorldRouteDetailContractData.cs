using System;

namespace SoldeTia.Bff.Model.Response.World
{
    /// <summary>
    /// Detail of a route in a world.
    /// </summary>
    [Serializable]
    public class WorldRouteDetailContractData : WorldRouteListItemContractData
    {
        public string Description { get; set; }

        /// <summary>
        /// Defaults to an empty array, so clients can iterate it without a null check when no
        /// geometry is sent.
        /// </summary>
        public RouteGeometryPointWorldRouteContractData[] SimplifiedGeometryPoints { get; set; } = Array.Empty<RouteGeometryPointWorldRouteContractData>();
    }
}
