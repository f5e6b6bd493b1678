/*
 * Segment effort kinds, numbered implicitly from Unknown at 0 to User at 5.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum RouteSegmentEffortType
    {
        Unknown,
        Kom,
        Qom,
        Pr,
        BeatMe,
        User
    }
}
