using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Ride options supported by a route.
    /// </summary>
    [Serializable]
    public class RouteSupportedOptionsContractData
    {
        /// <summary>
        /// Both flags default to false when absent from the payload.
        /// </summary>
        public bool MultiLap { get; set; }

        public bool Panorama { get; set; }
    }
}
