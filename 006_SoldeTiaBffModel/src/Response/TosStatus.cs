namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Struct which is returned with TOS entity containing status of required TOS, which is holding additional info
    /// </summary>
    public enum TosStatus
    {
        /// <summary>
        /// Latest is 0 and so is the default.
        /// </summary>
        Latest = 0,
        New = 1,
        Waiting = 2,
        Expired = 3,
        UpdateRequested = 4,

        // Another name of Latest (same value), as the app's code names it.
        UpToDate = Latest,
    }
}
