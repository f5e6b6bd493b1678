/*
 * Decides which kind of remote control a connected device is, then builds the matching controller
 * for it. CreateRemoteControlController first calls the public static GetRemoteControlType, which
 * pattern-matches the device against an ordered list of guarded cases built from its manufacturer
 * data, advertised services, characteristics, name, hardware revision and supported source types.
 * It then switches on the resulting type, casting the device to BleDevice and constructing one
 * controller per type, with the three Wahoo versions sharing one. A type with no controller here,
 * including None, ends in an ArgumentException rather than a null result.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Cycplus;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Simulator;

namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Classes that implements {@link IRemoteControlControllerFactory} are used to create RemoteControlController for the given
    /// Device (for which agreed the instance has capability to do that see {@link IRemoteControlControllerFactory}).
    /// </summary>
    [UsedImplicitly]
    public class RemoteControlControllerFactory : IRemoteControlControllerFactory
    {
        /// <summary>
        /// Creates RemoteControlController based on Device *Instance* See {@link RemoteControlController} to get more insight how
        /// they operate
        /// </summary>
        /// <param name="device">(used to create provider if applicable) Concrete instance of the device that implements
        ///     {@link BaseDevice} </param>
        /// <returns>RemoteControlController Concrete instance of the RemoteControlController</returns>
        public RemoteControlController CreateRemoteControlController(BaseDevice device)
        {
            // A null device matches none of the type patterns in GetRemoteControlType and so
            // classifies as None, which lands in the throwing default below.
            var remoteControlType = GetRemoteControlType(device);

            RemoteControlController remoteControlController;
            switch (remoteControlType)
            {
                case RemoteControlType.ZwiftClick:
                    // These casts hold because every non-None type comes only from a BleDevice
                    // case; simulator and unmatched devices yield None.
                    remoteControlController = new ZwiftClickRemoteControl((BleDevice) device);
                    break;
                case RemoteControlType.ZwiftRide:
                    remoteControlController = new ZwiftRideRemoteControl((BleDevice) device);
                    break;
                // The three Wahoo handlebar versions use the same shifter characteristic, so one
                // controller serves all three.
                case RemoteControlType.WahooShiftButtonsV1:
                case RemoteControlType.WahooShiftButtonsV2:
                case RemoteControlType.WahooShiftButtonsV3:
                    remoteControlController = new WahooShiftButtonControl((BleDevice) device);
                    break;
                case RemoteControlType.EliteSquareButtons:
                    remoteControlController = new EliteSquareRemoteControl((BleDevice) device);
                    break;
                case RemoteControlType.CycplusBc2:
                    remoteControlController = new CycplusBc2RemoteControl((BleDevice) device);
                    break;
                default:
                    // Also reached for a simulator device, and for any value the Wahoo revision
                    // lookup returns other than V1 to V3.
                    throw new ArgumentException(
                        $"Cannot create Remote Control Controller for device: {device?.GetType().Name} (type: {remoteControlType})");
            }

            return remoteControlController;
        }

        public static RemoteControlType GetRemoteControlType(BaseDevice device)
        {
            RemoteControlType remoteControlType;
            // The first case whose guard holds wins, so order sets priority: a Zwift device type
            // read from manufacturer data is settled before any service or characteristic check
            // runs.
            switch (device)
            {
                case BleDevice bleDevice
                    when bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() == ZwiftDeviceType.ClickV1RemoteControl:
                    remoteControlType = RemoteControlType.ZwiftClick;
                    break;
                // RidePad, Click V2 and Play firmware 2 right all share the ZwiftRide controller.
                case BleDevice bleDevice
                    when bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() ==
                         ZwiftDeviceType.RidePadRemoteControl
                         || bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() ==
                         ZwiftDeviceType.ClickV2RemoteControl
                         || bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() ==
                         ZwiftDeviceType.PlayRemoteControlFw2Right:
                    remoteControlType = RemoteControlType.ZwiftRide;
                    break;
                // Needs both the Wahoo service and the shifter characteristic; the hardware
                // revision then picks the version.
                case BleDevice bleDevice when (bleDevice.DeviceInfo
                                                   .HasService(BleApi.Services.WahooStearingAndBreaking))
                                              && bleDevice.DeviceInfo.HasCharacteristic(BleApi.Characteristics
                                                  .WahooBikeShifterButtonCharacteristic):
                    remoteControlType =
                        WahooShiftButtonControl.GetHandlebarRemoteControlType(bleDevice.DeviceInfo.HwRevision);
                    break;
                // Service strings are parsed to Guid lazily, so an entry not in GUID form throws
                // FormatException only when the check enumerates it; a null service list is passed
                // on as null.
                case BleDevice bleDevice
                    when bleDevice.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl) &&
                         CycplusUtils.IsCycplusBc2(
                             bleDevice.DeviceInfo.Name,
                             bleDevice.DeviceInfo.BleServices?.Select(Guid.Parse),
                             bleDevice.DeviceInfo.ManufacturerData):
                    remoteControlType = RemoteControlType.CycplusBc2;
                    break;
                // An unrecognised Zwift type still counts as Zwift when the device offers
                // remote-control input and a Zwift V1 or V2 service.
                case BleDevice bleDevice
                    when bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() == ZwiftDeviceType.Unknown
                         && bleDevice.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl)
                         && (bleDevice.DeviceInfo.HasService(BleApi.Services.ZwiftV1) ||
                             bleDevice.DeviceInfo.HasService(BleApi.Services.ZwiftV2)):
                    remoteControlType = RemoteControlType.ZwiftRide;
                    break;
                case BleDevice bleDevice when bleDevice.DeviceInfo.HasCharacteristic(BleApi.Characteristics
                    .EliteStatusButtonsBike):
                    remoteControlType = RemoteControlType.EliteSquareButtons;
                    break;
                // Classified as None, so asking for a controller for a simulator throws.
                case SimulatorDevice simulatorDevice when simulatorDevice.DeviceInfo.SupportedSourceTypes.HasFlag(
                    DeviceSourceType.RemoteControl):
                    remoteControlType = RemoteControlType.None;
                    break;
                // Last fallback: any unrecognised-type remote control becomes ZwiftRide even
                // without a Zwift service; it sits after the Elite case so devices with the Elite
                // button characteristic are matched as Elite first.
                case BleDevice bleDevice
                    when bleDevice.DeviceInfo.ManufacturerData.GetDeviceType() == ZwiftDeviceType.Unknown
                         && bleDevice.DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl):
                    remoteControlType = RemoteControlType.ZwiftRide;
                    break;
                default:
                {
                    remoteControlType = RemoteControlType.None;
                    break;
                }
            }

            return remoteControlType;
        }
    }
}
