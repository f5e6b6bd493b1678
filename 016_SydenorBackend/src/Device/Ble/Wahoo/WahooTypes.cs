/*
 * Byte and integer codes for a trainer's control point: request opcodes, two separate sets of
 * reply codes, and two shifter button masks whose layouts differ in several bits. A mask read from
 * a device has to be interpreted with the enum that matches its layout.
 */
using System;
using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    [PublicAPI]
    public enum ControlPointOpCode : byte
    {
        Response                = 0x01,
        SetResistanceMode       = 0x40,
        SetStandardMode         = 0x41,
        SetErgMode              = 0x42,
        SetSimMode              = 0x43,
        SetCrr                  = 0x44,
        SetCw                   = 0x45,
        SetGrade                = 0x46,
        SetWindSpeed            = 0x47,
        SetWheelCircumference   = 0x48,
        InitSpinDown            = 0x49,
        ReadMode                = 0x4A,
    }

    [PublicAPI]
    public enum ResponseCode
    {
        Reserved                = 0,
        Success                 = 0x01,
        OperationNotSupported   = 0x02,
        UnspecifiedError        = 0x03,
        AuthenticateFailed      = 0x04,
        CalibrationError        = 0x05,
        TrainerError            = 0x40,
    }

    [PublicAPI]
    public enum ResponseStatusCode
    {
        Success = 0,
        UnspecifiedError = 1,
        WrongMode = 2,
        RangeError = 4,
        WrongState = 5,
        InvalidParam = 6,
        AntConfigError = 7
    }

    /// <summary>
    /// Each button occupies one of the low 16 bits; for example, LeftBrakeIncluded |
    /// RightBrakeIncluded = 1 + 64 = 65.
    /// </summary>
    [PublicAPI]
    [Flags]
    public enum WahooBikeShifterButtonFlags
    {
        None = 0,
        LeftBrakeIncluded = 1 << 0,
        LeftTiltForwardIncluded = 1 << 1,
        LeftTiltBackIncluded = 1 << 2,
        LeftShift2Included = 1 << 3,
        LeftShift1Included = 1 << 4,
        LeftFunctionIncluded = 1 << 5,
        RightBrakeIncluded = 1 << 6,
        RightMinusIncluded = 1 << 7,
        RightPlusIncluded = 1 << 8,
        RightShift2Included = 1 << 9,
        RightShift1Included = 1 << 10,
        RightFunctionIncluded = 1 << 11,
        TT1Included = 1 << 12,
        TT2Included = 1 << 13,
        TT3Included = 1 << 14,
        TT4Included = 1 << 15
    }
    /// <summary>
    /// Bits 0, 3–6 and 9–11 have the same names as in WahooBikeShifterButtonFlags, but bits 1, 2,
    /// 7, 8 and 12–15 name different buttons. A raw mask therefore decodes differently under each
    /// enum.
    /// </summary>
    [Flags]
    [PublicAPI]
    public enum WahooBikeShifterButtonV3Flags
    {
        None = 0,
        LeftBrakeIncluded = 1 << 0,
        LeftHoodNorthIncluded = 1 << 1,
        LeftHoodSouthIncluded = 1 << 2,
        LeftShift2Included = 1 << 3,
        LeftShift1Included = 1 << 4,
        LeftFunctionIncluded = 1 << 5,
        RightBrakeIncluded = 1 << 6,
        RightHoodNorthIncluded = 1 << 7,
        RightHoodSouthIncluded = 1 << 8,
        RightShift2Included = 1 << 9,
        RightShift1Included = 1 << 10,
        RightFunctionIncluded = 1 << 11,
        LeftHoodWestIncluded = 1 << 12,
        LeftHoodEastIncluded = 1 << 13,
        RightHoodWestIncluded = 1 << 14,
        RightHoodEastIncluded = 1 << 15
    }
}
