namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Stractures when to show ratebox info
    /// </summary>
    public enum RateboxInfoStatus
    {
        /// <summary>
        /// DoNotShow is 0 and so is the default.
        /// </summary>
        DoNotShow = 0,
        Show = 1,
        Rated = 2,
        Declined = 3
    }
}
