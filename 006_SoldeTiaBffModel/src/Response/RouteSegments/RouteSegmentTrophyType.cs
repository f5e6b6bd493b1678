/*
 * Segment trophies: Pr is 0, and Top10 follows implicitly as 1.
 */
namespace SoldeTia.Bff.Model.Response.RouteSegments
{
    public enum RouteSegmentTrophyType
    {
        Pr = 0,
        Top10
    }
}
