using System;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
    /// <summary>
    /// Characteristic properties as the bit mask of the GATT characteristic declaration; the
    /// native plugins pass the mask on as an int.
    /// </summary>
    [Flags]
    public enum BleCharacteristicProperties
    {
        None = 0,
        Read = 0x02,
        Write = 0x08,
        Notify = 0x10
    }
}
