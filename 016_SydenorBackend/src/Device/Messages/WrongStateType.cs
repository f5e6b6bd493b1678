/*
 * Reasons a device is in a wrong state. Unspecified is 0 and therefore the default.
 */
namespace Sydenor.Backend.Device.Messages
{
    public enum WrongStateType
    {
        Unspecified,
        UnableToGetCapabilitiesCorrect,
    }
}
