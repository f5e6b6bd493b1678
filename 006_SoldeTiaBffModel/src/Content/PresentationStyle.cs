namespace SoldeTia.Bff.Model.Content
{
    /// <summary>
    /// Tiny to Large take 0 to 3 implicitly. Huge is set to 5, so 4 has no member.
    /// </summary>
    public enum PresentationStyle
    {
        /// <summary>
        /// 1/12 
        /// </summary>
        Tiny = 0,
        /// <summary>
        /// 1/6 
        /// </summary>
        Medium,
        /// <summary>
        /// 1/5
        /// </summary>
        Small,
        /// <summary>
        /// 1/4
        /// </summary>
        Large,
        Huge = 5
    }
}
