using System;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Byte 1 of the capabilities page: which data the stride sensor sends.
    /// </summary>
    [Flags]
    public enum SdmCapabilitiesFlags : byte
    {
        Speed = 1 << 2,
        Cadence = 1 << 4
    }
}
