/*
 * Adds NetRider data to the artificial rider settings: peer id, gender, optional male and female
 * preset ids (null unless set), reality level, trainer type, ride mode, Firebase uid and runtime
 * data update period.
 */
using Sydenor.Backend.User;
using PeldaRia.GeoMaths;
using Sydenor.Backend.Network;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class NetRiderSettings : ArtificialRiderSettings
    {
        public int PeerId;

        public UserGender RiderGender { get; set; }

        public int? ForceMalePresetId { get; set; } = null;

        public int? ForceFemalePresetId { get; set; } = null;

        public double RealityLevel { get; set; }

        public NetRiderTrainerType TrainerType { get; set; }

        public NetRiderRideMode RideMode { get; set; }

        public string FirebaseUid;

        public NetworkRuntimeDataUpdatePeriod RuntimeDataUpdatePeriod;
    }
}
