/*
 * Club challenge states: Unknown is 0, then Planned through Closed take 1 to 4.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum ClubChallengeState
    {
        Unknown = 0,
        Planned = 1,
        Open = 2,
        Running = 3,
        Closed = 4
    }
}
