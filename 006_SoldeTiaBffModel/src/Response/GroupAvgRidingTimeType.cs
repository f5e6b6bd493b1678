namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Enum for one of the group stats.
    /// </summary>
    public enum GroupAvgRidingTimeType : byte
    {
        /// <summary>
        /// The underlying type is byte. Implicit values run from 0 to 3.
        /// </summary>
        None = 0,
        LessThan1Hour,
        Between1And2Hours,
        MoreThan2Hours
    }
}
