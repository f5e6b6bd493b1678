/*
 * Bits of the first 32-bit field of Fitness Machine Feature. They name data the machine can
 * report; the target-setting features are in the second field.
 */
using System;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Fitness Machine Feature (0x2ACC), first field: the data the machine reports.
    /// </summary>
    [Flags]
    public enum FeatureFlags : uint
    {
        AverageSpeed = 1u << 0,
        Cadence = 1u << 1,
        TotalDistance = 1u << 2,
        Inclination = 1u << 3,
        ElevationGain = 1u << 4,
        Pace = 1u << 5,
        StepCount = 1u << 6,
        ResistanceLevel = 1u << 7,
        StrideCount = 1u << 8,
        ExpendedEnergy = 1u << 9,
        HeartRate = 1u << 10,
        MetabolicEquivalent = 1u << 11,
        ElapsedTime = 1u << 12,
        RemainingTime = 1u << 13,
        /// <summary>
        /// This means power is reported; accepting a target power is shown in the second field.
        /// </summary>
        Power = 1u << 14,
        ForceOnBeltAndPowerOutput = 1u << 15,
        UserDataRetention = 1u << 16
    }
}
