/*
 * Holds the current virtual gear as a front index, a rear index and one sequential index. It
 * changes gear by index or by ShiftAction, returns success as a bool, and can push the gear to the
 * device automatically.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public interface IShiftingController
    {
        VirtualGear CurrentGear { get; }
        int GearsCount { get; }

        int FrontIndex { get; }
        int RearIndex { get; }
        int SequentialIndex { get; }

        bool AutoSendCurrentGearToDevice { get; set; }

        bool SetSequentialIndex(int index);

        bool SendCurrentGearToDevice();

        bool ApplyShift(ShiftAction action);
    }
}
