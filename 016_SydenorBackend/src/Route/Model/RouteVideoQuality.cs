namespace Sydenor.Backend.Route.Model
{
    /// <summary>
    /// Values are the vertical resolution in pixels, so casting to int gives the line count, for
    /// example QHD is 1440.
    /// </summary>
    public enum RouteVideoQuality
    {
        Unknown = 0,
        qHD = 540, // qhd
        HD = 720, // 720p
        FullHD = 1080, // fullhd
        QHD = 1440, // qhd 1440p
        UHD = 2160 // 4k
    }
}
