/*
 * Flags enum in which each single-bit member is one device command capability, stored in a long so
 * bits above 31 are available. Members are combined with bitwise OR and tested with HasFlag or a
 * mask. The last members are ready-made capability sets built from the single bits.
 */
using Sydenor.Backend.Utils;
using System;

namespace Sydenor.Backend.Device.Commands
{
    [Flags]
    public enum CommandType : long
    {
        None = 0,
        SetTargetPower = 1 << 0,
        SetSimParameters = 1 << 1,
        SetTargetGear = 1 << 2,
        GetCurrentGear = 1 << 3,
        GetResistanceControlType = 1 << 4,
        SetResistanceControlType = 1 << 5,
        SupportGearing = 1 << 6,
        SetCircumference = 1 << 7,
        SetSystemWeight = 1 << 8,
        SetTargetInclination = 1 << 9,
        GetAutoZeroSupport = 1 << 10,
        GetAutoZero = 1 << 11,
        SetAutoZero = 1 << 12,
        SetManualZeroSupport = 1 << 13,
        SetManualZero = 1 << 14,
        RequestCrankLength = 1 << 15,
        SetCrankLength = 1 << 16,
        WarmupRollDownCalibration = 1 << 17,
        StartRollDownCalibration = 1 << 18,
        StopRollDownCalibration = 1 << 19,
        GetRollDownCalibrationStatus = 1 << 20,
        GetRollDownCalibrationParameters = 1 << 21,
        GetRollDownCalibrationType = 1 << 22,
        DisableVirtualGear = 1 << 23,
        GetBatteryLevel = 1 << 30,
        /// <summary>
        /// From here on the shift uses 1L. The int expression 1 &lt;&lt; 31 equals int.MinValue,
        /// and widening it to long would set bits 31 to 63, overlapping every flag above.
        /// </summary>
        GetPnPId = 1L << 31,
        GetSensorLocation = 1L << 39,
        GetSupportedSensorLocations = 1L << 40,
        RequestFtmsControl = 1L << 50,
        StartTraining = 1L << 51,
        PauseTraining = 1L << 52,
        ResumeTraining = 1L << 53,
        StopTraining = 1L << 54,
        SetAuthChallengeResponse = 1L << 55,
        RequestAntPage = 1L << 60,

        /// <summary>
        /// CyclingDevice is bits 0, 1, 2, 3 and 30, which is 15 + 1073741824 = 1073741839. It tests
        /// true for each of those single flags.
        /// </summary>
        CyclingDevice = SetTargetPower | SetSimParameters | SetTargetGear | GetCurrentGear | GetBatteryLevel,
        ZwiftDeviceService = SetTargetPower | SetSimParameters | SetTargetGear | SetSystemWeight | DisableVirtualGear,

        TrainingController = StartTraining | PauseTraining | ResumeTraining | StopTraining,

        [ObsoleteRunningMode]
        RunningDevice = SetSimParameters | GetBatteryLevel,
    }
}
