using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.Extension
{
    public static class BleHwInterfaceErrorExtension
    {
        /// <summary>
        /// A failed BLE operation as a command result; the stack's errors (or none given) all
        /// mean the operation failed.
        /// </summary>
        public static CommandResponseCode ToDeviceCommandResponseType(this BleHwInterfaceError error)
        {
            return CommandResponseCode.OperationFailed;
        }
    }
}
