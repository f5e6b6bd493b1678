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
        Failed,

        // Other names of the statuses above (same values), as the app's code names them: SIGNED and
        // Joined are registered, Completed is the unlocked trophy.
        CHALLENGE_USER_STATUS_NONE = NotRegistered,
        CHALLENGE_USER_STATUS_SIGNED = Registered,
        Joined = Registered,
        Completed = Unlocked,
    }
}
