using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Online state of the user
    /// </summary>
    [Serializable]
    public enum UserOnlineStateTypeContractData
    {
        /// <summary>
        /// Starts at 1. Unknown is 99. The same numbers are used in
        /// FriendOnlineStateTypeContractData.
        /// </summary>
        Offline = 1,
        Online,
        InTraining,
        InEvent,
        InWorkout,
        Unknown = 99,
    }
}
