/*
 * Two shifting modes; Sequential gears carry only a rear index.
 */
namespace Sydenor.Backend.Device.Shifting
{
    public enum ShiftingType
    {
        FronAndRear = 0,
        Sequential = 1
    }
}
