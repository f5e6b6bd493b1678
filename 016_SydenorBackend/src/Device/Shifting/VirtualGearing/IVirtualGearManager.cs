/*
 * Maps between sequential gear indices, front and rear index pairs, and ratios for the gear set of
 * the current preset. SetPreset changes that preset.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IVirtualGearManager
    {
        int GearsCount { get; }

        IGearSet GetGearSet();

        GearRangePreset CurrentPreset { get; }
        void SetPreset(GearRangePreset preset);

        (int Front, int Rear) ToFrontRear(int sequentialIndex);

        int ToSequentialIndex(int front, int rear);

        int RatioToSequentialIndex(double ratio);
    }
}
