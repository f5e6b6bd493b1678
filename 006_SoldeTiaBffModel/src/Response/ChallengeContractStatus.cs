using System;

namespace SoldeTia.Bff.Model.Response
{
    // From Trophy contract
    /// <summary>
    /// The status of the user service contract (available to start, running or closed)
    /// </summary>
    [Serializable]
    public enum ChallengeContractStatus
    {
        /// <summary>
        /// Implicit 0 to 2. The order must stay the same to keep the numbers.
        /// </summary>
        Planned,
        Running,
        Closed,

        // Other names of the statuses above (same values), as the app's code names them: NONE is a
        // challenge not yet started, ACTUAL a running one, HISTORY a closed one.
        CHALLENGE_STATUS_NONE = Planned,
        CHALLENGE_STATUS_ACTUAL = Running,
        CHALLENGE_STATUS_HISTORY = Closed,
        Active = Running,
    }
}
