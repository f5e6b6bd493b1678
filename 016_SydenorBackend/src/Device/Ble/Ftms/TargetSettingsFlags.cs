using System;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Fitness Machine Feature (0x2ACC), second field: the targets the machine can be set to.
    /// </summary>
    [Flags]
    public enum TargetSettingsFlags : uint
    {
        Speed = 1u << 0,
        Inclination = 1u << 1,
        Resistance = 1u << 2,
        Power = 1u << 3,
        HeartRate = 1u << 4,
        ExpendedEnergy = 1u << 5,
        StepNumber = 1u << 6,
        StrideNumber = 1u << 7,
        Distance = 1u << 8,
        TrainingTime = 1u << 9,
        TimeInTwoHeartRateZones = 1u << 10,
        TimeInThreeHeartRateZones = 1u << 11,
        TimeInFiveHeartRateZones = 1u << 12,
        BikeSimulationParams = 1u << 13,
        WheelCircumference = 1u << 14,
        SpinDown = 1u << 15,
        Cadence = 1u << 16
    }
}
