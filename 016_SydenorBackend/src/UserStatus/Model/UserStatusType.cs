using System.Runtime.Serialization;

namespace Sydenor.Backend.UserStatus.Model
{
    /// <summary>
    /// Unknown = 0 has no wire name; the other members exchange uppercase strings such as
    /// "GROUP_RIDE".
    /// </summary>
    public enum UserStatusType
    {
        Unknown = 0,
        [EnumMember(Value = "OFFLINE")]
        Offline,
        [EnumMember(Value = "ONLINE")]
        Online,
        [EnumMember(Value = "RIDE")]
        Ride,
        [EnumMember(Value = "GROUP_RIDE")]
        GroupRide,
        [EnumMember(Value = "RACE")]
        Race,
        [EnumMember(Value = "WORKOUT")]
        Workout,

        // A guest on another rider's route; nothing reports it yet.
        RouteGuest,

        // The names the rider-status mapping uses for the same statuses.
        OffRide = Online,
        FreeRide = Ride,
        FreeRideOnRoute = Ride,
        Event = Race,
    }
}
