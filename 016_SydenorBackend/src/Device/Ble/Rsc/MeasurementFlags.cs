/*
 * Combinable bit flags in bits 0 to 2 naming optional measurement contents.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Rsc
{
    [Flags]
    public enum MeasurementFlags
    {
        InstantStrideLength = 1 << 0,
        TotalDistance = 1 << 1,
        WalkingRunning = 1 << 2
    }
}
