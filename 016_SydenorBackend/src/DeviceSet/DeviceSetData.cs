/*
 * Serializable root holding both device sets and the simulator settings. The simulator starts off
 * with power 150, and DefaultDeviceSetsData returns a new instance on every call.
 */
using System;
using Sydenor.Backend.Device;

namespace Sydenor.Backend.DeviceSet
{
    [Serializable]
    public class DeviceSetData
    {
        public BikeDeviceSetData BikeDeviceSet = new BikeDeviceSetData();
        public RunDeviceSetData RunDeviceSet = new RunDeviceSetData();

        public bool SimulatorAdapterOn;
        public int SimulatorPower = 150;
        public bool SimulatorConstantPower;

        public static DeviceSetData DefaultDeviceSetsData => new DeviceSetData();
    }
}
