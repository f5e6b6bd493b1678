/*
 * Bit flags of the 32-bit Cycling Power Feature value. Each member is a single bit, 0 to 19,
 * naming a capability. Bits 20-21 are not members: they hold the two-bit DistributeSystemSupport
 * value, which is read as (value >> 20) & 3, not with HasFlag.
 */
using System;

namespace Sydenor.Backend.Device.Ble.CyclingPower
{
    /// <summary>
    /// Cycling Power Feature (0x2A65) bits; bits 20-21 hold the DistributeSystemSupport value.
    /// </summary>
    [Flags]
    public enum FeatureFlags : uint
    {
        PedalPowerBalanceSupported = 1u << 0,
        AccumulatedTorqueSupported = 1u << 1,
        WheelRevolutionDataSupported = 1u << 2,
        CrankRevolutionDataSupported = 1u << 3,
        ExtremeMagnitudesSupported = 1u << 4,
        ExtremeAnglesSupported = 1u << 5,
        TopAndBottomDeadSpotAnglesSupported = 1u << 6,
        AccumulatedEnergySupported = 1u << 7,
        OffsetCompensationIndicatorSupported = 1u << 8,
        OffsetCompensationSupported = 1u << 9,
        MeasurementContentMaskingSupported = 1u << 10,
        MultipleSensorLocationsSupported = 1u << 11,
        CrankLengthAdjustmentSupported = 1u << 12,
        ChainLengthAdjustmentSupported = 1u << 13,
        ChainWeightAdjustmentSupported = 1u << 14,
        SpanLengthAdjustmentSupported = 1u << 15,
        /// <summary>
        /// A set bit means the sensor measures torque; a clear bit means it measures force.
        /// </summary>
        SensorMeasurementContextTorque = 1u << 16,
        InstantaneousMeasurementDirectionSupported = 1u << 17,
        FactoryCalibrationDateSupported = 1u << 18,
        EnhancedOffsetCompensationSupported = 1u << 19
    }
}
