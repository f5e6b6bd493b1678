/*
 * Virtual gear range presets. MixedTerrain is 0 and therefore the default.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public enum GearRangePreset
    {
        MixedTerrain,
        Flat,
        AllArounder,
        Climbing,
    }
}
