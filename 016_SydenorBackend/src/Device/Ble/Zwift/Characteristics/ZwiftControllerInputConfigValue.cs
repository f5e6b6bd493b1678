/*
 * Wraps the supported-input bitmasks from a controller input config page, where a set bit i means
 * input i is supported. A null page gives zero masks, so no input is supported.
 */
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class ZwiftControllerInputConfigValue
    {
        private const int DigitalInputsCapacity = 32;
        private const int AnalogInputsCapacity = 8;

        public uint SupportedDigitalInputs { get; }
        public uint SupportedAnalogInputs { get; }
        
        public bool IsDigitalInputSupported(int inputIndex)
        {
            // The range check is needed because a uint shift uses only the low 5 bits of its
            // count, so 1u << 32 would test bit 0. With mask 0b101, indices 0 and 2 are true and
            // index 1 is false.
            return inputIndex >= 0 && inputIndex < DigitalInputsCapacity
                   && (SupportedDigitalInputs & (1u << inputIndex)) != 0;
        }
        
        public bool IsAnalogInputSupported(int inputIndex)
        {
            return inputIndex >= 0 && inputIndex < AnalogInputsCapacity
                   && (SupportedAnalogInputs & (1u << inputIndex)) != 0;
        }
        
        public ZwiftControllerInputConfigValue(ControllerInputConfigPage config)
        {
            SupportedDigitalInputs = config?.SupportedDigitalInputs?? 0;
            SupportedAnalogInputs = config?.SupportedAnalogInputs?? 0;
        }
    }
}
