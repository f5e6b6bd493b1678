/*
 * Club challenge phases: Unknown is 0, then Upcoming through Results take 1 to 5.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum ClubChallengePhase
    {
        Unknown = 0,
        Upcoming = 1,
        Preparation = 2,
        Riding = 3,
        Finished = 4,
        Results = 5
    }
}
