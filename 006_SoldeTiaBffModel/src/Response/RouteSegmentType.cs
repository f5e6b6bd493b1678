/*
 * Route segment kinds: Climb is 0, Sprint 1, Rolling 2.
 */
using System;

namespace SoldeTia.Bff.Model.Response
{
    [Serializable]
    public enum RouteSegmentType
    {
        Climb = 0,
        Sprint = 1,
        Rolling = 2
    }
}
