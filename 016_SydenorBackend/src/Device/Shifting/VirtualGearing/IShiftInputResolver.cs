/*
 * Takes a raw remote-control input and returns the input to act on, using a settable preferred
 * shift style.
 */
using Sydenor.Backend.Device.RemoteControl;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IShiftInputResolver
    {
        ShiftStyle PreferredStyle { get; set; }

        RemoteControlInput HandleInput(RemoteControlInput input);
    }
}
