/*
 * Shift button positions on the left and right sides, plus BothSides.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public enum ShiftInput
    {
        LeftUpper,
        LeftLower,
        RightUpper,
        RightLower,
        BothSides,
    }
}
