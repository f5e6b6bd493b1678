/*
 * Defines ANT+ bike power identifiers: auto-zero status bits, data page numbers, calibration
 * message ids, and the pedal a balance value comes from.
 */
using System;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    [Flags]
    public enum AutoZeroStatusFlags : byte
    {
        AutoZeroEnable = 1 << 0,
        AutoZeroStatus = 1 << 1
    }

    /// <summary>
    /// GetAndSetparams0x02 and MeasurementOutput0x03 take their implicit values 0x02 and 0x03 by
    /// counting up from Calibration0x01.
    /// </summary>
    public enum BikePowerPage : byte
    {
        Calibration0x01 = 0x01,
        GetAndSetparams0x02,
        MeasurementOutput0x03,
        StandardPowerOnly0x10 = 0x10,
        TeAndPs0x13 = 0x13,
        WheelTorqueMainData0x11 = 0x11,
        CrankTorqueMainData0x12 = 0x12,
        CtfMainData0x20 = 0x20,
        ManufacturerIdentification0X50 = 0x50,
        ProductInformation0X51 = 0x51,
        BatteryStatus0X52 = 0x52
    }

    /// <summary>
    /// Int-backed; unassigned members count up from the one before, so 0xAB and 0xAC follow 0xAA,
    /// and 0xBB to 0xBD follow 0xBA.
    /// </summary>
    public enum CalibrationPageId
    {
        CalibrationRequestManualZero0XAA = 0xAA,
        CalibrationRequestAutoZeroConfiguration0XAB,
        CalibrationResponseManualZeroSuccessful0XAC,
        CalibrationResponseFailed0XAF = 0xAF,
        CtfPowerSensorDefinedMessage0X10 = 0x10,
        AutoZeroSupport0X12 = 0x12,
        CustomCalibrationParameterRequest0XBA = 0xBA,
        CustomCalibrationParameterResponse0XBB,
        CustomCalibrationParameterUpdate0XBC,
        CustomCalibrationParameterUpdateResponse0XBD
    }

    /// <summary>
    /// Values start at 1, so a default 0 names no member.
    /// </summary>
    public enum PedalBalanceSource
    {
        RightPedal = 1,
        LeftPedal = 2,
        Unknown = 3
    }
}
