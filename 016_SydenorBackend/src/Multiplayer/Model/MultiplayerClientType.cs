/*
 * None is implicitly 0 and the others are pinned to 1 through 7, so reordering the members keeps
 * their numbers.
 */
namespace Sydenor.Backend.Multiplayer.Model
{
    public enum MultiplayerClientType
    {
        None,
        RideWatch = 1,
        Ride = 2,
        RaceWatch = 3,
        RaceRide = 4,
        GroupRide = 5,
        GroupRideWatch = 6,
        WorkoutRide = 7,
    }
}
