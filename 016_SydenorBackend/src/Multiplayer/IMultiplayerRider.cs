/*
 * A rider as multiplayer code sees it: profile data, avatar, colour, route distance, speed and
 * finish state, plus values read by attribute. RouteDistance and the reconnect fields are
 * settable; all the other members are read-only.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.User;
using UnityEngine;

namespace Sydenor.Backend.Multiplayer
{
    public interface IMultiplayerRider
    {
        string FirebaseUid { get; }
        string Username { get; }
        UserGender Gender { get; }
        Color UserColor { get; }
        double Weight { get; }
        string AvatarUrl { get; }
        double Ftp { get; }
        string CountryCode { get; }
        string Team { get; }
        UserAvatarSetup AvatarSetup { get; }

        double RouteDistance { get; set; }
        double Distance { get; }
        double Speed { get; }

        /// <summary>
        /// Returns the current value of any attribute as a double.
        /// </summary>
        double GetCurrentValue(SydenorAttribute attribute);

        bool IsAtFinish { get; }
        bool ReconnectedToEvent { get; set; }
        double ReconnectedToEventTimeSeconds { get; set; }
        
        double ReconnectedToEventPowerWatts { get; set; }
    }
}
