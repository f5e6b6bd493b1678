/*
 * Leaderboard gender choices: All is 0, Male 1, Female 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum RouteSegmentLeaderboardGender
    {
        All = 0,
        Male = 1,
        Female = 2
    }
}
