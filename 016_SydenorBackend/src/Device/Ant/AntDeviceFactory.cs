/*
 * Turns a DeviceInfo into the matching AntDevice subclass. It reads the device type from the
 * channel id that is encoded in the address, and all concrete devices share the same settings,
 * hardware interface, command transformer and messenger.
 */
using Sydenor.Backend.Device.Ant.BikePower;
using Sydenor.Backend.Device.Ant.Cadence;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ant.HeartRate;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Ant.Speed;
using Sydenor.Backend.Device.Ant.SpeedAndCadence;
using Sydenor.Backend.Device.Ant.StrideSpeedAndDistance;
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ant
{
    public static class AntDeviceFactory
    {
        public static AntDevice CreateDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null)
        {
            // The address must be in the string form AntChannelId.FromString accepts;
            // AntDeviceAdapter sets it from ChannelId.ToString().
            var channelId = HwInterface.AntChannelId.FromString(info.Address);

            // Seven device types map to a concrete class, one class for each type.
            switch (channelId.DeviceTypeId)
            {
                case AntDeviceType.HeartRate:
                    return new HeartRateDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.FitnessEquipment:
                    return new FecDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.SpeedAndCadence:
                    return new ScDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.CadenceOnly:
                    return new CadenceDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.BikePower:
                    return new BikePowerDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.SpeedOnly:
                    return new SpeedDevice(info, settings, hwInterface, commandTransformer, messenger);
                case AntDeviceType.StrideSpeedAndDistance:
                    return new SdmDevice(info, settings, hwInterface, commandTransformer, messenger);
                // Hub, remote control, PowerBeam, running pod and any unlisted type throw
                // ArgumentOutOfRangeException, which AntDeviceAdapter.CreateDevice does not catch.
                case AntDeviceType.Hub:
                case AntDeviceType.RemoteControl:
                case AntDeviceType.PowerBeam:
                case AntDeviceType.GarminRunningPod:
                default:
                    throw new ArgumentOutOfRangeException(nameof(channelId.DeviceTypeId), string.Format("Cannot create {0} device: {1}", channelId.DeviceTypeId, channelId));
            }
        }
    }
}
