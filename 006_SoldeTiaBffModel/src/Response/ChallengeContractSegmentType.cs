/*
 * Challenge segment kinds are numbered implicitly from 0, so reordering the members renumbers
 * them.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{   // From Trophy contract
    [Serializable]
    public enum ChallengeContractSegmentType
    {
        Attribute,
        Distance,
        Route,
        SingleDistance,
        Time,
        Workout
    }
}
