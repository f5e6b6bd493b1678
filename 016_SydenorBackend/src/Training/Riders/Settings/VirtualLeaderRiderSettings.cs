/*
 * Adds Wkg and MaxWkg, which is positive infinity unless set, plus ftp, gender, avatar link, name,
 * uid and initial speed for a virtual leader.
 */
using System;
using PeldaRia.GeoMaths;
using Sydenor.Backend.User;
using Sydenor.Backend.Training.Route;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class VirtualLeaderRiderSettings : ArtificialRiderSettings
    {
        public float Wkg;
        public double MaxWkg = Double.PositiveInfinity;
        public double Ftp;
        public UserGender Gender;
        public string AvatarUrl;
        public string UserName;
        public string FirebaseUId;
        public double InitialSpeed;
    }
}
