/*
 * Shifting modes; None is zero, the default value.
 */
namespace Sydenor.Backend.Device.Shifting
{
    public enum ShiftingType
    {
        None,
        Sequential,
        FronAndRear
    }
}
