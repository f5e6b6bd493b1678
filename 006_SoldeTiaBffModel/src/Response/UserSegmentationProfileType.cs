namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Types of user segmentation profiles
    /// </summary>
    public enum UserSegmentationProfileType
    {
        /// <summary>
        /// Unknown is 0. The profile values are explicit, from 1 to 4.
        /// </summary>
        Unknown = 0,
        Adventure = 1,
        Social = 2,
        Training = 3,
        Triathlete  = 4
    }
}
