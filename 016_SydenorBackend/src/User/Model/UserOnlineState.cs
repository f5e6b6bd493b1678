/*
 * Presence states with no zero member, so default values are unnamed.
 */
namespace Sydenor.Backend.User.Model
{
    public enum UserOnlineState
    {
        Offline = 1,
        Online = 2,
        InTraining = 3,
        InEvent = 4,
        InWorkout = 5,
        Unknown = 99
    }
}
