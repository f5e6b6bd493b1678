/*
 * Codes for a trainer's feature mask, the control-point requests it accepts, and the result codes
 * sent back for those requests.
 */
using System;
using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Ble.Tacx
{
    /// <summary>
    /// Bits 3 and 4 have no name here, so a mask with either of them set prints as a plain number
    /// rather than as flag names.
    /// </summary>
    [PublicAPI]
    [Flags]
    public enum TacxFeatureFlag : uint
    {
        None                    = 0,
        GeneralStatus           = 1 << 0,
        GearStatus              = 1 << 1,
        ButtonStatus            = 1 << 2,
        Weight                  = 1 << 5,
        RoadFeel                = 1 << 6,
        GearConfigurationRequest= 1 << 7
    }

    [PublicAPI]
    public enum ControlPointOpCode : byte
    {
        RequestWeight           = 0x00,
        SetWeight               = 0x01,
        RequestRoadFeel         = 0x02,
        SetRoadFeel             = 0x03,
        RequestFronGearConf     = 0x04,
        RequestRearGearConf     =  0x05,
    }

    /// <summary>
    /// Result codes start at 1; a value of 0 matches no member.
    /// </summary>
    [PublicAPI]
    public enum ControlPointResponseOpCode: byte
    {
        Success         = 1,
        OpCodeNotSupported    = 2,
        InvalidOperand      = 3,
        OperationFailed     = 4,
    }
}
