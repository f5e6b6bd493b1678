/*
 * What a networked rider is doing. Unknown is the zero default.
 */
namespace Sydenor.Backend.Training.Riders
{
    public enum NetRiderRideMode
    {
        Unknown,
        Ride,
        GroupRide,
        Race,
        Workout
    }
}
