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
        Closed
    }
}
