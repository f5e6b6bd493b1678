/*
 * Metric attributes with explicit values, so adding members cannot shift them; None is 0.
 */
namespace Sydenor.UI.Device
{
    public enum UiSydenorAttribute
    {
        None = 0,
        HeartRate = 1,
        Cadence = 2,
        Speed = 3,
        Power = 4,
        Distance = 12,
        PowerZone = 2000,
        HeartRateZone = 2001,
        Ftp = 2002,
        WKG = 2003,
        Slope = 2004
    }
}
