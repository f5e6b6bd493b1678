/*
 * The 16-bit flags field that starts a Cycling Power Measurement; a set bit marks its field
 * present, in bit order, after the instantaneous power.
 */
using System;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Cycling Power Measurement (0x2A63) flags: which fields follow the instantaneous power.
    /// </summary>
    [Flags]
    public enum MeasurementFlags : ushort
    {
        PedalPowerBalancePresent = 1 << 0,
        /// <summary>
        /// This is a value, not a presence bit: set means Left, as PedalPowerBalanceReference.
        /// </summary>
        PedalPowerBalanceReference = 1 << 1,
        AccumulatedTorquePresent = 1 << 2,
        /// <summary>
        /// This is also a value: 0 means wheel based and 1 means crank based.
        /// </summary>
        AccumulatedTorqueSource = 1 << 3,
        WheelRevolutionDataPresent = 1 << 4,
        CrankRevolutionDataPresent = 1 << 5,
        ExtremeForceMagnitudesPresent = 1 << 6,
        ExtremeTorqueMagnitudesPresent = 1 << 7,
        ExtremeAnglesPresent = 1 << 8,
        TopDeadSpotAnglePresent = 1 << 9,
        BottomDeadSpotAnglePresent = 1 << 10,
        AccumulatedEnergyPresent = 1 << 11,
        OffsetCompensationIndicator = 1 << 12
    }
}
