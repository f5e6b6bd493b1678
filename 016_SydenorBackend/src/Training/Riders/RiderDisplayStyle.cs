/*
 * Chooses whether a rider is shown by the short or the long name.
 */
namespace Sydenor.Backend.Training.Riders
{
    public enum RiderDisplayStyle
    {
        NameShort,
        NameLong
    }
}
