using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Status of notification
    /// </summary>
    [Serializable]
    public enum NotificationStatusContractData
    {
        /// <summary>
        /// Unseen is 0 and so is the default.
        /// </summary>
        Unseen = 0,
        Seen = 1
    }
}
