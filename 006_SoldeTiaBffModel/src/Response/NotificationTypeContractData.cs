using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Type of notification (common type = friends, group,..., UserStatsOverview = stats overview of your friends)
    /// </summary>
    [Serializable]
    public enum NotificationTypeContractData
    {
        /// <summary>
        /// Implicit 0 to 2. Common is the default.
        /// </summary>
        Common = 0,
        UserStatsOverview,
        EntityCompleted
    }
}
