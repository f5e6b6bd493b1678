/*
 * Entity kinds a friend's online state can refer to; None to Workout are 0 to 3, and Unknown is
 * fixed at 99.
 */
namespace Sydenor.Backend.Friend.Model
{
    public enum FriendOnlineStateEntityType
    {
        None,
        Route,
        Event,
        Workout,
        Unknown = 99
    }
}
