using System;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Flag byte of a flagged extended message: which parts follow the 8 data bytes.
    /// </summary>
    [Flags]
    public enum LibConfigFlags : byte
    {
        MESG_OUT_INC_RSSI_0x40 = 0x40,
        MESG_OUT_INC_DEVICE_ID_0x80 = 0x80
    }
}
