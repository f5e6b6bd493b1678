/*
 * Declares a read-only set of device groups: cadence, resistance control, heart rate, power and
 * remote control sensors, all sensors, and Unity input devices. Each group is an IEnumerable of
 * IDeviceInfo. It also exposes a sensor count, a speed-to-power switch and virtual shifting data.
 */
using Sydenor.Backend.Device;
using System.Collections.Generic;

namespace Sydenor.Backend.Activity.Model
{
    public interface ISensorSetSnapshot
    {
        public IEnumerable<IDeviceInfo> CadenceSensors { get; }
        public IEnumerable<IDeviceInfo> ResistanceControlSensors { get; }
        public IEnumerable<IDeviceInfo> HeartRateSensors { get; }
        public IEnumerable<IDeviceInfo> PowerSensors { get; }
        public IEnumerable<IDeviceInfo> AllSensors { get; }
        public IEnumerable<IDeviceInfo> RemoteControlSensors { get; }

        public IEnumerable<IDeviceInfo> UnityInputDevices { get; }
        public int SensorsCount { get; }
        public bool UseSpeedToPowerSensor { get; }

        public VirtualShiftingData VirtualShifting { get; }
    }
}
