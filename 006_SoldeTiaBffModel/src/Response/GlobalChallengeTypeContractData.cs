/*
 * Global challenge types: Distance is 0, Elevation 1, and Unknown stands apart at 99.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    // From GLobalChallenge contract
    [Serializable]
    public enum GlobalChallengeTypeContractData
    {
        Distance = 0,
        Elevation = 1,
        Unknown = 99
    }
}
