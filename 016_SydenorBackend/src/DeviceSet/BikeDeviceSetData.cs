/*
 * Serializable snapshot of a BikeDeviceSet. Each source slot is stored as its own
 * SourceDeviceData, alongside trainer parameters, tire size and the virtual-shifting flags, and
 * From copies these from a live set.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Newtonsoft.Json;

namespace Sydenor.Backend.DeviceSet
{
    [Serializable]
    public class BikeDeviceSetData : SourceDeviceData
    {
        public SourceDeviceData PowerSource;
        public SourceDeviceData HeartRateSource;
        public SourceDeviceData CadenceSource;
        public SourceDeviceData ResistanceControllerSource;
        public SourceDeviceData RemoteControlControllerSource;
        public SoldeTia.Bff.Model.Response.ClassicTrainerParametersContractData ClassicTrainer;
        public TireSizeData TireSize;
        /// <summary>
        /// Defaults to true, matching BikeDeviceSet, so data that never sets this flag keeps
        /// virtual shifting on.
        /// </summary>
        public bool VirtualShiftingEnabled = true;
        public bool VirtualShiftingInitializedFromRemoteControl;

        /// <summary>
        /// A shared static default, not part of any instance's own state.
        /// </summary>
        [NonSerialized]
        public static TireSize DefaultTireSize = new TireSize("700 x 23C", 2096);

        public BikeDeviceSetData()
        {
            // Ensures a freshly constructed instance identifies itself as a bike set.
            this.Type = SourceDeviceType.BikeDeviceSet;
        }

        /// <summary>
        /// Empty slots and a missing trainer become null fields. The controllable and remote slots
        /// are saved from their wrapping controllers.
        /// </summary>
        public static BikeDeviceSetData From(BikeDeviceSet source)
        {
            var deviceSet = new BikeDeviceSetData
            {
                Devices = source.ToSourceDevicesData(),
                Type = source.Type,
            };
            deviceSet.PowerSource = source.PowerSource?.ToData();
            deviceSet.HeartRateSource = source.HeartRateSource?.ToData();
            deviceSet.CadenceSource = source.CadenceSource?.ToData();
            deviceSet.ResistanceControllerSource = source.ResistanceController?.ToData();
            deviceSet.RemoteControlControllerSource = source.RemoteControlController?.ToData();
            deviceSet.ClassicTrainer = source.ClassicTrainer?.ToContractData();
            deviceSet.TireSize = TireSizeData.From(source.TireSize);
            deviceSet.VirtualShiftingEnabled = source.VirtualShiftingEnabled;
            deviceSet.VirtualShiftingInitializedFromRemoteControl = source.VirtualShiftingInitializedFromRemoteControl;
            return deviceSet;
        }
    }
}
