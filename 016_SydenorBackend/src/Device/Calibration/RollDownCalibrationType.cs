/*
 * Two roll-down calibration methods. HitSpeed is 0 and therefore the default.
 */
namespace Sydenor.Backend.Device.Calibration
{
    public enum RollDownCalibrationType
    {
        HitSpeed,
        KeepSpeed
    }
}
