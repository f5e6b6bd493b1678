/*
 * Each quality is coded by its line count: qHD is 540 and QHD is 1440.
 */
namespace SoldeTia.Bff.Model.Content.Response.Route
{
    public enum RouteVideoQuality
    {
        Unknown = 0,
        qHD = 540,
        HD = 720,
        FullHD = 1080,
        QHD = 1440,
        UHD = 2160
    }
}
