/*
 * Adds a test rider's uid, name, gender, country code, avatar link and career level index, plus
 * separate sample series for power, speed and cadence.
 */
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class TestRiderSettings : ArtificialRiderSettings
    {
        public string FirebaseUid;
        public string UserName;
        public UserGender Gender;
        public string CountryCode;
        public string AvatarUrl;
        public int CareerLevelIndex;
        public TestRiderSamples PowerSamples;
        public TestRiderSamples SpeedSamples;
        public TestRiderSamples CadenceSamples;
    }
}
