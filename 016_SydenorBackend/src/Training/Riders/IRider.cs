/*
 * Common view of any rider on a ride: identity and display names, speed and training time, colour,
 * FTP and weight, physics models, career level, rank, route speed limit and braking. It also
 * offers current attribute values and an Update call.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using UnityEngine;

namespace Sydenor.Backend.Training.Riders
{
    public interface IRider
    {
        int Id { get; }
        string FirebaseUid { get; }
        string Username { get; }
        string NameShort { get; }
        string NameLong { get; }
        string Team { get; }
        string CountryCode { get; }
        UserGender Gender { get; }

        double Speed { get; }
        double TrainingTime { get; }
        /// <summary>
        /// StartTimeOffset and NetRank are the only settable members. Every other property is
        /// read-only.
        /// </summary>
        double StartTimeOffset { get; set; }
        Color UserColor { get; }
        double Ftp { get; }
        double Weight { get; }
        string AvatarUrl { get; }
        RiderPhysics PhysicalModel { get; }
        BikePhysicalModelProperties BikePhysicalModel { get; }
        int CareerLevelIndex { get; }
        int NetRank { get; set; }
        IRouteMaxSpeed RouteMaxSpeed { get; }
        bool IsBraking { get; }

        /// <summary>
        /// Reads one attribute's current value by SydenorAttribute key.
        /// </summary>
        double GetCurrentValue(SydenorAttribute attribute);
        /// <summary>
        /// Takes training time and clock time as two separate doubles.
        /// </summary>
        void Update(double trainingTime, double clockTime);
    }
}
