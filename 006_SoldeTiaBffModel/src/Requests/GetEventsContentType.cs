namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Content types of get events requests
    /// </summary>
    public enum GetEventsContentType
    {
        /// <summary>
        /// Explicit values 0 to 5. SydenorOfficial is the default.
        /// </summary>
        SydenorOfficial = 0,
        Upcoming = 1,
        Joined = 2,
        Ongoing = 3,
        Active = 4,
        Featured = 5
    }
}
