namespace SoldeTia.Bff.Model.Requests
{
    /// <summary>
    /// Tells how a flag's value is to be read. The members take 0 to 4 implicitly.
    /// </summary>
    public enum FeatureFlagType
    {
        /// <summary>
        /// Value is true or false
        /// </summary>
        Bool = 0,
        /// <summary>
        /// value is 32 integer
        /// </summary>
        Int,
        /// <summary>
        /// value is 64 float
        /// </summary>
        Float,
        /// <summary>
        /// value is a string
        /// </summary>
        String,
        /// <summary>
        /// value is an object serialized as json
        /// </summary>
        Json
    }
}
