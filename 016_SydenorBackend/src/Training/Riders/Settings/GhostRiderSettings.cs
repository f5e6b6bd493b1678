/*
 * Adds a ghost rider's name, gender, color, avatar link, ftp and default cadence to the artificial
 * rider settings.
 */
using PeldaRia.GeoMaths;
using Sydenor.Backend.User;
using Sydenor.Backend.Training.Route;
using UnityEngine;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class GhostRiderSettings : ArtificialRiderSettings
    {
        public string UserName;
        public UserGender Gender;
        public Color UserColor;
        public double Ftp;
        public string AvatarUrl;
        public int DefaultCadence;
    }
}
