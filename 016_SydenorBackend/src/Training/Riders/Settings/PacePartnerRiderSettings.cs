/*
 * Adds a pace partner's name, gender, avatar link, definition, initial speed and ride-together
 * flag, plus a main rider reference with a formation distance offset and lane index.
 */
using Sydenor.Backend.Route.PacePartner.Model;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class PacePartnerRiderSettings : ArtificialRiderSettings
    {
        public string UserName;
        public UserGender Gender;
        public string AvatarUrl;
        public PacePartnerRiderDefinition PacePartner;
        public double InitialSpeed;
        public bool IsRideTogether;
        public RouteRider MainRider;
        public double FormationDistanceOffset;
        public int FormationLaneIndex;
    }
}
