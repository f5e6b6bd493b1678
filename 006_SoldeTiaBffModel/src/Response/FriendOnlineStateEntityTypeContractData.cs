using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Type of entity (none, training, event) the user is currently in online
    /// </summary>
    [Serializable]
    public enum FriendOnlineStateEntityTypeContractData
    {
        /// <summary>
        /// None is 0. Unknown is set to 99, away from the implicit 1 to 3 range.
        /// </summary>
        None = 0,
        Route,
        Event,
        Workout,
        Unknown = 99
    }
}
