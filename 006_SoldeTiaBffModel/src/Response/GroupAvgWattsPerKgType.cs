namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Enum for group stats
    /// </summary>
    public enum GroupAvgWattsPerKgType : byte
    {
        /// <summary>
        /// The underlying type is byte. Implicit values run from 0 to 5. An underscore stands for a
        /// decimal point, so 2_5 means 2.5.
        /// </summary>
        None = 0,
        AllLevels,
        LessThan2,
        Between2And2_5,
        Between2_5And3_25,
        MoreThan3_25
    }
}
