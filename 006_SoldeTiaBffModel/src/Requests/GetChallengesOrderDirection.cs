namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Order direction of get challenges requests
    /// </summary>
    public enum GetChallengesOrderDirection
    {
        /// <summary>
        /// Asc is the default value, 0.
        /// </summary>
        Asc = 0,
        Desc = 1
    }
}
