namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Status of the report.
    /// </summary>
    public enum ReportStatus
    {
        /// <summary>
        /// Unknown is 0, separate from Pending, which is 1.
        /// </summary>
        Unknown = 0,
        Pending = 1,
        ActionTaken = 2,
        Dismissed = 3
    }
}
