/*
 * Interprets the capability bitmask from a device-info page according to the device type. Trainer
 * bits count only when the type is 1, and input-device bits only when it is 2, so the same bit
 * means different things per type. A null capabilities object gives type 0, which makes every
 * query false.
 */
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class ZwiftDeviceCapabilitiesValue
    {
        private const uint DeviceTypeTrainer = 1;
        private const uint DeviceTypeInputDevice = 2;

        /// <summary>
        /// Bit positions within CapabilityMask for trainers; bit 0 here and bit 0 in the
        /// input-device list below are the same mask bit.
        /// </summary>
        private const int TrainerBitSpindown = 0;
        private const int TrainerBitHighSpeedData = 1;
        private const int TrainerBitErgSmoothing = 2;
        private const int TrainerBitTilt = 3;
        private const int TrainerBitVirtualShiftingClient = 4;
        private const int TrainerBitVirtualShiftingServer = 5;
        private const int TrainerBitVirtualBraking = 6;
        private const int TrainerBitProvideCadence = 7;
        
        private const int InputDevicesBitIsBatteryOperated = 0;
        private const int InputDevicesBitHaptics = 1;
        
        public uint DeviceType { get; }
        public uint CapabilityMask { get; }
        
        private bool IsTrainer => DeviceType == DeviceTypeTrainer;
        private bool IsInputDevice => DeviceType == DeviceTypeInputDevice;
        public bool TrainerSupportsSpindown => HasTrainerBit(TrainerBitSpindown);
        public bool TrainerSupportsHighSpeedData => HasTrainerBit(TrainerBitHighSpeedData);
        public bool TrainerSupportsErgSmoothing => HasTrainerBit(TrainerBitErgSmoothing);
        public bool TrainerSupportsTilt => HasTrainerBit(TrainerBitTilt);
        public bool TrainerSupportsVirtualShiftingClient => HasTrainerBit(TrainerBitVirtualShiftingClient);
        public bool TrainerSupportsVirtualShiftingServer => HasTrainerBit(TrainerBitVirtualShiftingServer);
        public bool TrainerSupportsVirtualBraking => HasTrainerBit(TrainerBitVirtualBraking);
        public bool TrainerProvidesCadence => HasTrainerBit(TrainerBitProvideCadence);
        public bool InputDeviceIsBatteryOperated => HasInputDeviceBit(InputDevicesBitIsBatteryOperated);
        public bool InputDeviceSupportsHaptics => HasInputDeviceBit(InputDevicesBitHaptics);

        public ZwiftDeviceCapabilitiesValue(DevInfoPage.Types.DeviceCapabilities capabilities)
        {
            DeviceType = capabilities?.DeviceType?? 0;
            CapabilityMask = capabilities?.Capabilities?? 0;
        }

        private bool HasTrainerBit(int bit)
        {
            // For example, type 1 with mask 0b110000 reports both virtual shifting client and
            // server, while the same mask with type 2 reports nothing.
            return IsTrainer && ((CapabilityMask & ((uint)0b01 << bit)) != 0);
        }

        private bool HasInputDeviceBit(int bit)
        {
            // Type 2 with mask 0b01 makes InputDeviceIsBatteryOperated true while
            // TrainerSupportsSpindown stays false.
            return IsInputDevice && ((CapabilityMask & ((uint)0b01 << bit)) != 0);
        }
    }
}
