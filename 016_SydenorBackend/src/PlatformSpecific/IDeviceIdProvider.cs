/*
 * Supplies an identifier string for the current device.
 */
namespace Sydenor.Backend.PlatformSpecific
{
    public interface IDeviceIdProvider
    {
        string GetDeviceId();
    }
}
