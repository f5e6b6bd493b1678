/*
 * Long-term challenge types: Routes 0, Workouts 1, and Unknown apart at 99.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{   // From GlobalChallenge contract
    [Serializable]
    public enum LongTermChallengeTypeContractData
    {
        Routes = 0,
        Workouts = 1,
        Unknown = 99
    }
}
