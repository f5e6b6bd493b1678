using System;

namespace SoldeTia.Bff.Model.Response
{
    // From Trophy contract
    /// <summary>
    /// The status of the user challenge
    /// </summary>
    [Serializable]
    public enum ChallengeContractUserStatus
    {
        /// <summary>
        /// Implicit 0 to 4. NotRegistered is the default value.
        /// </summary>
        NotRegistered,
        Registered,
        InProgress,
        Unlocked,
        Failed
    }
}
