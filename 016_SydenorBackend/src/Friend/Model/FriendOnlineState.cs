/*
 * Values start at 1, so the default zero matches no member.
 */
namespace Sydenor.Backend.Friend.Model
{
    public enum FriendOnlineState
    {
        Offline = 1,
        Online = 2,
        InTraining = 3,
        InEvent = 4,
        InWorkout = 5,
        Unknown = 99
    }
}
