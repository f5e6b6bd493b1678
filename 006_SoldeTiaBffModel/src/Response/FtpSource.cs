using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Source of zones updates
    /// </summary>
    [Serializable]
    public enum FtpSource
    {
        /// <summary>
        /// Unknown is 0 and is separate from Default, which is 3.
        /// </summary>
        Unknown = 0,
        Manual = 1,
        Estimated = 2,
        Default = 3
    }
}
