namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Represents whether the join request was requested (by a user) or invited (by admin user)
    /// </summary>
    public enum GroupJoinRequestType
    {
        /// <summary>
        /// JoinRequest is the default value, 0.
        /// </summary>
        JoinRequest = 0, // user wants to join
        Invitation = 1,   // user was invited

        // Another name of JoinRequest (same value), as the app's code names it.
        Request = JoinRequest,
    }
}
