using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Online state of the user
    /// </summary>
    [Serializable]
    public enum FriendOnlineStateTypeContractData
    {
        /// <summary>
        /// Starts at 1, so 0 matches no state. Unknown is 99.
        /// </summary>
        Offline = 1,
        Online,
        InTraining,
        InEvent,
        InWorkout,
        Unknown = 99,
    }
}
