using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
    /// <summary>
    /// Contains information about state of connection between app and companion.
    /// </summary>
    public class ConnectionStateData
    {
        /// <summary>
        /// Represents actual state of connection between app and companion.
        /// </summary>
        public CompAppState Status { get; set; }
        
        /// <summary>
        /// Contains info about mobile device.
        /// </summary>
        public CompAppDeviceInfoData DeviceInfo { get; set; }
     
        /// <summary>
        /// Represents actual state of connection version check.
        /// </summary>
        public VersionCheckFlag VersionCheckFlag { get; set; }
    }
}
