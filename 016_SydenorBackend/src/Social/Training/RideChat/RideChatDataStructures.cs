/*
 * Holds a flags enum of ride chat user kinds and a struct that carries the chat widget's state.
 * The state covers whether the widget is open, suppressed or enabled, and how many messages are
 * unread.
 */
using System;

namespace Sydenor.Backend.Social.Training.RideChat
{
    /// <summary>
    /// Each kind has its own bit, so one user can carry several; for example, Me | Friend is 3.
    /// </summary>
    [Flags]
    public enum RideChatUserType
    {
        None             = 0,
        Me               = 1 << 0,
        Friend           = 1 << 1,
        RouteRider       = 1 << 2,
        WorkoutRider     = 1 << 3,
        GroupRideLeader  = 1 << 4,
        Spectator        = 1 << 5,
        Other            = 1 << 6,
    }

    public struct RideChatWidgetState
    {
        public bool IsOpen;
        public bool IsSuppressed;
        public bool IsEnabled;
        public int UnreadMessagesCount;
    }
}
