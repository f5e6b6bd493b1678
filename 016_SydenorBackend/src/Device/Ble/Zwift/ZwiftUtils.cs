/*
 * Helpers that read Zwift device data. They classify a BLE advertisement by its manufacturer data,
 * advertised service GUIDs or ZCS service-data bytes, and read button masks and analog values from
 * controller events. Other helpers map a device type to traits such as needing encryption or
 * counting as a remote, and fix up Click display names. All members are static and keep no state,
 * so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Zwift.Zp;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Zwift {
    public static class ZwiftUtils {
        /// <summary>
        /// Checks if a boolean button is toggled or released.
        /// </summary>
        /// <param name="buttonMask">That bitmap that contains the states of the boolean buttons.</param>
        /// <param name="flag">The button you want to know its state.</param>
        /// <returns>True if the button is toggled.</returns>
        public static bool HasFlag(uint buttonMask, RideButtonMask flag) {
            // Yields true only when every bit of the flag is clear in the mask; a set bit gives
            // false.
            return (buttonMask & (uint)flag) == 0;
        }

        /// <summary>
        /// Scans the events in order and returns the first whose SensorId equals the location's
        /// numeric value, so later duplicates are ignored. An empty sequence gives false with value
        /// 0.
        /// </summary>
        public static bool TryGetAnalogControlValue(IEnumerable<ControllerAnalogEvent> analogEvents,
            RideAnalogLocation location, out int value) {
            foreach (var evt in analogEvents) {
                if (evt.SensorId == (uint)location) {
                    value = evt.Value;
                    return true;
                }
            }

            value = 0;
            return false;
        }

        public static ZwiftDeviceType GetDeviceType(this byte[] manufacturerData) {
            // At least three bytes are needed: two for the manufacturer id and one for the device
            // type byte at index 2.
            if (manufacturerData == null || manufacturerData.Length < 3) {
                return ZwiftDeviceType.None;
            }

            // Check if manufacturerId is Zwift
            var manufacturerId = BitConvertHelper.ToInt16(manufacturerData, 0);
            // Any other id maps to None whatever the type byte holds.
            if (manufacturerId != 2378) {
                return ZwiftDeviceType.None;
            }

            // Zwift device
            var devType = manufacturerData[2];
            // Each type byte maps to exactly one device type. For example, bytes whose first two
            // decode to 2378 followed by 0x0A give ClickV2RightRemoteControl. Unlisted type bytes
            // give None.
            switch (devType) {
                // Playminkey1 - Right Paddle
                case 0x02:
                    return ZwiftDeviceType.PlayRemoteControlRight;

                // Playminkey1 - Left Paddle
                case 0x03:
                    return ZwiftDeviceType.PlayRemoteControlLeft;

                // Ridekey - paired to Zwift Hub
                case 0x08:
                    return ZwiftDeviceType.RidePadRemoteControl;

                // Ridekey - unpaired to Zwift Hub
                case 0x07:
                    return ZwiftDeviceType.RidePadRightRemoteControl;

                // Click v2 Left
                case 0x0B:
                    return ZwiftDeviceType.ClickV2RemoteControl;

                // Click v2 Right
                case 0x0A:
                    return ZwiftDeviceType.ClickV2RightRemoteControl;

                // Play Fw2 Left
                case 0x0F:
                    return ZwiftDeviceType.PlayRemoteControlFw2Left;

                // Play Fw2 Right
                case 0x0E:
                    return ZwiftDeviceType.PlayRemoteControlFw2Right;

                // Zwift logo
                case 0x06:
                    return ZwiftDeviceType.Hub;

                // Click v1
                case 0x09:
                    return ZwiftDeviceType.ClickV1RemoteControl;

                default:
                    return ZwiftDeviceType.None;
            }
        }

        public static bool IsZwiftDevice(byte[] manufacturerData, IEnumerable<Guid> services) {
            // Needs only the two id bytes, unlike GetDeviceType, which also needs the type byte.
            // So a two-byte payload with the matching id counts as a Zwift device even though
            // GetDeviceType returns None for it.
            if (manufacturerData != null &&
                manufacturerData.Length >= 2 &&
                BitConvertHelper.ToInt16(manufacturerData, 0) == 2378) {
                return true;
            }

            // Used only when the manufacturer data does not match; a null service list then gives
            // false.
            return services != null && services.Any(s => s == BleApi.Services.ZwiftV1 ||
                                                         s == BleApi.Services.ZwiftV2);
        }

        public static bool IsRemoteControlDevice(this ZwiftDeviceType deviceType) {
            // True only for the five listed types; every other value, including None, gives false.
            return deviceType == ZwiftDeviceType.ClickV1RemoteControl ||
                   deviceType == ZwiftDeviceType.RidePadRemoteControl ||
                   deviceType == ZwiftDeviceType.ClickV2RemoteControl ||
                   deviceType == ZwiftDeviceType.PlayRemoteControlFw2Right ||
                   deviceType == ZwiftDeviceType.ZcsRemoteControl;
        }

        public static bool IsZwiftClickV2Device(ZwiftDeviceType deviceType) {
            return deviceType == ZwiftDeviceType.ClickV2RemoteControl || deviceType == ZwiftDeviceType.ClickV2RightRemoteControl;
        }

        public static bool IsZwiftClickV1Device(ZwiftDeviceType deviceType) {
            return deviceType == ZwiftDeviceType.ClickV1RemoteControl;
        }

        public static string GetProperZwiftClickName(this string name, ZwiftDeviceType deviceType) {
            if(string.IsNullOrEmpty(name)) {
                return name;
            }

            // The match ignores case, so "Click v2" is kept as it is, while "Zwift Click" of type
            // ClickV2RemoteControl becomes "Zwift Click V2". Null or empty names are returned
            // unchanged by the check above.
            if(IsZwiftClickV2Device(deviceType) && !name.Contains("v2", StringComparison.OrdinalIgnoreCase)) {
                return $"{name} V2";
            }
            
            // A name already suffixed for V2 never reaches here, because the two type checks
            // exclude each other.
            if(IsZwiftClickV1Device(deviceType) && !name.Contains("v1", StringComparison.OrdinalIgnoreCase)) {
                return $"{name} V1";
            }

            return name;
        }
        
        public static bool RequiresEncryption(this ZwiftDeviceType deviceType) {
            // True only for Click V1 and the two first-generation Play paddles.
            return deviceType == ZwiftDeviceType.ClickV1RemoteControl ||
                   deviceType == ZwiftDeviceType.PlayRemoteControlRight ||
                   deviceType == ZwiftDeviceType.PlayRemoteControlLeft;
        }

        public static DeviceSourceType GetSourceTypesFromZcsServiceData(byte[] serviceData) {
            if(serviceData == null || serviceData.Length == 0) {
                return DeviceSourceType.None;
            }

            var sourceType = DeviceSourceType.None;
            
            // Check every byte and find meaningful flags
            foreach (var b in serviceData) {
                switch(b) {
                    // Host/Slave flag
                    case 0x08:
                        // Skips this byte without adding any flag.
                        continue;
                    
                    // Cycling Controllable
                    case 0x01:
                        sourceType |= DeviceSourceType.CyclingControllable;
                        break;
                    
                    // Remote Control
                    case 0x02:
                        sourceType |= DeviceSourceType.RemoteControl;
                        break;
                    
                    // HR
                    case 0x05:
                        sourceType |= DeviceSourceType.HeartRate;
                        break;
                    
                    // Cycling Power
                    case 0x06:
                        sourceType |= DeviceSourceType.CyclingPower;
                        break;
                    
                    // Cadence
                    case 0x07:
                        sourceType |= DeviceSourceType.CyclingCadence;
                        break;
                }
            }

            return sourceType;
        }

        public static bool IsZwiftSlaveByZcsServiceData(byte[] serviceData) {
            // The null-conditional makes a null array compare false. Only a single zero byte
            // counts; any longer array gives false.
            return serviceData?.Length == 1 && serviceData[0] == 0x00;
        }
    }
}
