/*
 * Copies the devices of a BikeDeviceSet into per-role lists at construction. It then derives their
 * deduplicated union, the union's size, whether power comes from a speed-to-power device, and the
 * virtual shifting flags. Every property is get-only, so the snapshot keeps what the device set
 * held when it was built.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device;

namespace Sydenor.Backend.Activity.Model
{
    public class SensorSetSnapshot : ISensorSetSnapshot
    {
        #region Constructors

        public SensorSetSnapshot(DeviceSet.BikeDeviceSet deviceSet, IEnumerable<IDeviceInfo> unityInputDevices = null)
        {
            // A role with no source leaves its property null rather than empty, hence the null
            // checks below; a null deviceSet throws here.
            CadenceSensors = deviceSet.CadenceSource?.SourceDevices.Select(d => d.DeviceInfo).ToArray();
            ResistanceControlSensors = deviceSet.ResistanceController?.SourceDevices.Select(d => d.DeviceInfo).ToList();
            HeartRateSensors = deviceSet.HeartRateSource?.SourceDevices.Select(d => d.DeviceInfo).ToList();
            PowerSensors = deviceSet.PowerSource?.SourceDevices.Select(d => d.DeviceInfo).ToList();
            RemoteControlSensors = deviceSet.RemoteControlSource?.SourceDevices.Select(d => d.DeviceInfo).ToList();

            // Input devices are kept apart and never enter AllSensors or SensorsCount.
            UnityInputDevices = unityInputDevices?.ToList();

            // A device serving several roles, such as power and cadence, is counted once, as
            // judged by IDeviceInfo equality.
            var allSensors = new HashSet<IDeviceInfo>();
            if (CadenceSensors != null)
                allSensors.UnionWith(CadenceSensors);
            if (ResistanceControlSensors != null)
                allSensors.UnionWith(ResistanceControlSensors);
            if (HeartRateSensors != null)
                allSensors.UnionWith(HeartRateSensors);
            if (PowerSensors != null)
                allSensors.UnionWith(PowerSensors);
            if (RemoteControlSensors != null)
                allSensors.UnionWith(RemoteControlSensors);

            AllSensors = allSensors;
            SensorsCount = allSensors.Count;
            // Tests the runtime type of the power source, and a null source gives false.
            UseSpeedToPowerSensor = deviceSet.PowerSource is Device.ClassicTrainers.SpeedToPowerDevice;
            VirtualShifting = VirtualShiftingData.FromState(deviceSet.VirtualShifting);
        }

        #endregion

        #region Public Properties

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

        #endregion
    }
}
