/*
 * Display states for virtual shifting: hidden, ready, on or off.
 */
namespace Sydenor.UI.Device
{
    public enum VirtualShiftingDisplayState
    {
        Hidden,
        Ready,
        On,
        Off
    }
}
