/*
 * Pairs a shifting indicator with a controller, reports whether indication and control are active,
 * and publishes its current state on request.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IShiftingAdapter
    {
        IShiftingIndicator Indicator { get; }
        IShiftingController Controller { get; }

        bool ShiftingIndicationActive { get; }
        bool ShiftingControlAvailable { get; }

        void PublishState();
    }
}
