namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// What type of entity can be reported.
    /// </summary>
    public enum ReportSubjectType
    {
        /// <summary>
        /// Unknown is 0. The subject types start at 1.
        /// </summary>
        Unknown = 0,
        User = 1,
        Group = 2,
        Message = 3
    }
}
