namespace Sydenor.Backend.Friend.Model
{
    /// <summary>
    /// Friend request state; NotSent is the state when no request exists between the two users.
    /// </summary>
    public enum FriendRequestState
    {
        Accepted,
        Declined,
        Pending,
        NotSent,
        // The rider's own entry (ride chat user menu); no request can be sent.
        Me
    }
}
