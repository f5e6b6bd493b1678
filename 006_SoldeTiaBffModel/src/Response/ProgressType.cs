namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Accumulation is 0 and so is the default.
    /// </summary>
    public enum ProgressType
    {
        /// <summary>
        /// Progress is accumulated whole time 
        /// </summary>
        Accumulation = 0,
        /// <summary>
        /// Progress is divided into singular segments with specific progress requirement
        /// </summary>
        Segments
    }
}
