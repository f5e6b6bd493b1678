namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Approval Status of the group; pending, approved,rejected.
    /// </summary>
    public enum GroupApprovalStatus
    {
        /// <summary>
        /// Unknown is 3, not 0. Pending is the default.
        /// </summary>
        Pending = 0,
        Approved = 1,
        Rejected = 2,
        Unknown = 3
    }
}
