/*
 * Read-only view of the current virtual gear and the device's gear count, which may be null.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;

namespace Sydenor.Backend.Device.Shifting
{
    public interface IShiftingIndicator
    {
        VirtualGear CurrentGear { get; }
        int? DeviceGearCount { get; }
    }
}
