/*
 * Adds a tutorial rider's name, gender, ftp, default cadence and avatar link to the artificial
 * rider settings.
 */
using PeldaRia.GeoMaths;
using Sydenor.Backend.User;
using Sydenor.Backend.Training.Route;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class TutorialRiderSettings : ArtificialRiderSettings
    {
        public string UserName;
        public UserGender Gender;
        public double Ftp;
        public int DefaultCadence;
        public string AvatarUrl;
    }
}
