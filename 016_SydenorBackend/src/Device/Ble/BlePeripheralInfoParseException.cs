/*
 * Signals a failure to parse peripheral info and keeps the underlying cause as InnerException.
 */
using System;

namespace Sydenor.Backend.Device.Ble
{
    public class BlePeripheralInfoParseException : Exception
    {
        public BlePeripheralInfoParseException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
