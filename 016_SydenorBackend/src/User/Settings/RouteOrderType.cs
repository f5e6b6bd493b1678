/*
 * Route sort keys with implicit values; Rating is zero, MaxGrade seven.
 */
namespace Sydenor.Backend.User.Settings
{
    public enum RouteOrderType
    {
        Rating = 0,
        Distance,
        Duration,
        Elevation,
        Riders,
        Name,
        NoOrderType,
        MaxGrade
    }
}
