using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages
{
    /// <summary>
    /// Internal message broadcasting whether the comp app is connected
    /// </summary>
    public class CompAppConnectionMessage
    {
        /// <summary>
        /// Device info sent with the message.
        /// </summary>
        public CompAppDeviceInfoData Data { get; }
        
        /// <summary>
        /// Connection state of the comp app
        /// </summary>
        public CompAppState Action { get; }
        
        /// <summary>
        /// Pairs the connection state with the device info; data may be absent for some states.
        /// </summary>
        public CompAppConnectionMessage(CompAppState action, CompAppDeviceInfoData data)
        {
            Data = data;
            Action = action;
        }
    }
}
