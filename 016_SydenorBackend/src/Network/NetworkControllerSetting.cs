/*
 * Plain settings holder for the multiplayer controllers: RouteId selects the room, MpEndPointUrl
 * and MpClientAppId configure the client, and the whole object is handed to the data manager
 * builder.
 */
using Sydenor.Backend.Training.Route;
using PeldaRia.GeoMaths;
using MPCommon.Messages;

namespace Sydenor.Backend.Network
{
    public class NetworkControllerSetting
    {
        public Trajectory Trajectory { get; set; }
        public IRouteMaxSpeed RouteMaxSpeed { get; set; }
        public int RouteId { get; set; }
        
        public string MpEndPointUrl { get; set; }
        
        public string MpClientAppId { get; set; }
        
        public ConnectionLimitationStatus ConnectionLimitation { get; set; }
        
        public int? ForceMalePresetId { get; set; }
        
        public int? ForceFemalePresetId { get; set; }
        public string TrainingSessionId { get; set; }
    }
}
