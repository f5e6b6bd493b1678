/*
 * Global challenge stage states: Locked is 0, and Unknown stands apart at 99.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{   // From GlobalChallenge contract
    [Serializable]
    public enum GlobalChallengeStageStateContractType
    {
        Locked = 0,
        Active = 1,
        Completed = 2,
        Unknown = 99
    }
}
