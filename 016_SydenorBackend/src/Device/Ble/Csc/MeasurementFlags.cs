using System;

namespace Sydenor.Backend.Device.Ble.Csc
{
    /// <summary>
    /// CSC Measurement (0x2A5B) flags byte: which data blocks follow.
    /// </summary>
    [Flags]
    public enum MeasurementFlags : byte
    {
        WheelRevolution = 1 << 0,
        CrankRevolution = 1 << 1
    }
}
