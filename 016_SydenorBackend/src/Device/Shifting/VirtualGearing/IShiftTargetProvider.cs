/*
 * Exposes a shifting controller, the shift inputs it supports, whether control is currently
 * available, and a settable preferred shift style.
 */
using Sydenor.Backend.Device.RemoteControl;

namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IShiftTargetProvider
    {
        IShiftingController Controller { get; }

        RemoteControlInputSet SupportedShiftInputs { get; }

        bool ControlAvailable { get; }

        ShiftStyle PreferredStyle { get; set; }
    }
}
