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
        Declined = 3,

        // The app's own state before the server has answered; the server never sends it.
        CheckAvailability = 4,

        // Another name of Show (same value), as the app's code names it.
        CanShow = Show,
    }
}
