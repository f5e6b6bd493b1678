namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Access level of the group. Can be open or restricted.
    /// </summary>
    public enum GroupAccessLevel
    {
        /// <summary>
        /// Open is 0 and so is the default.
        /// </summary>
        Open = 0,
        Restricted = 1
    }
}
