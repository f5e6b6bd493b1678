namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Order type of get challenges requests
    /// </summary>
    public enum GetChallengesOrderType
    {
        /// <summary>
        /// StartDateTime is the default value, 0.
        /// </summary>
        StartDateTime = 0,
        EndDateTime = 1
    }
}
