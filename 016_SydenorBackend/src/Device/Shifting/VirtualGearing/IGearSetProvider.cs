/*
 * Returns the gear set that belongs to a given range preset.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IGearSetProvider
    {
        GearSet Get(GearRangePreset preset);
    }
}
