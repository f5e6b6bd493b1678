/*
 * Describes a virtual rider by its type and a time series of values per attribute, plus identity
 * fields. A static factory builds a default leader from fixed values: ftp 250, weight 80, male,
 * the default road bike, the name "Leader" and a fixed uid. Only the time series comes from the
 * caller.
 */
using System;
using System.Collections.Generic;
using PeldaRia.GeoMaths;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class VirtualRiderSettings : ArtificialRiderSettings
    {
        private const string DefaultVirtualRiderFirebaseUId = "DefaultVirtualRiderFirebaseUId";

        public VirtualRiderType RiderType;

        public Dictionary<SydenorAttribute, List<double>> TimeSeries;

        public UserGender Gender { get; set; }
        public double Ftp { get; set; }
        /// <summary>
        /// Rebuilt on each read by resolving the relative avatar path against the configured CDN
        /// base. If the base has no trailing slash, its last path segment is replaced, and an
        /// invalid base makes the Uri constructor throw.
        /// </summary>
        public static string DefaultVirtualLeaderAvatarUrl =>
            new Uri(new Uri(Sydenor.Backend.Settings.AppConfig.Services.CdnUrl), "useravatar/32266/avatar_mobile.jpg").AbsoluteUri;
        public string AvatarUrl { get; set; }
        public string UserName { get; set; }
        public string FirebaseUId { get; set; }

        /// <summary>
        /// The dictionary is assigned as given, so later changes the caller makes to it show
        /// through in the settings.
        /// </summary>
        public static VirtualRiderSettings DefaultVirtualLeaderSettings(Dictionary<SydenorAttribute, List<double>> timeSeries)
        {
            return
                new VirtualRiderSettings()
                {
                    Ftp = 250,
                    Weight = 80,
                    FirebaseUId = DefaultVirtualRiderFirebaseUId,
                    Gender = UserGender.Male,
                    BikePhysicalModelProperties = BikePhysicalModelProperties.DefaultRoad,
                    AvatarUrl = DefaultVirtualLeaderAvatarUrl,
                    RiderType = VirtualRiderType.VirtualLeader,
                    TimeSeries = timeSeries,
                    UserName = "Leader"
                };
        }
    }
}
