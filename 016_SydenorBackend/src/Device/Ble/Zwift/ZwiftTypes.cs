/*
 * Device kinds, a button bit mask, reply detail levels, analog directions and a byte message-id
 * source used by the remote-control code.
 */
using System;
using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Ble.Zwift
{
    public enum ZwiftDeviceType
    {
        [UsedImplicitly] None = 0,
        // What GetDeviceType gives for an advert that is not a known Zwift device.
        Unknown = None,
        [UsedImplicitly] ClickV1RemoteControl = 1,
        [UsedImplicitly] PlayRemoteControlLeft = 2,
        [UsedImplicitly] PlayRemoteControlRight = 3,
        [UsedImplicitly] PlayRemoteControlFw2Right = 4,
        [UsedImplicitly] PlayRemoteControlFw2Left = 5,
        [UsedImplicitly] RidePadRemoteControl = 6,
        [UsedImplicitly] RidePadRightRemoteControl = 7,
        [UsedImplicitly] ClickV2RemoteControl = 8,
        [UsedImplicitly] ClickV2RightRemoteControl = 9,
        [UsedImplicitly] ZcsRemoteControl = 10,
        [UsedImplicitly] Hub = 11
    }

    /// <summary>
    /// Bits 14 and 15 are unused, so PowerupRBtn and OnoffRBtn sit at bits 16 and 17, which do not
    /// fit in 16 bits. For example, ShftUpRBtn | PowerupRBtn = 4096 + 65536 = 69632.
    /// </summary>
    [Flags]
    public enum RideButtonMask : uint
    {
        LeftBtn = 1 << 0,
        UpBtn = 1 << 1,
        RightBtn = 1 << 2,
        DownBtn = 1 << 3,

        ABtn = 1 << 4,
        BBtn = 1 << 5,
        YBtn = 1 << 6,
        ZBtn = 1 << 7,

        ShftUpLBtn = 1 << 8,
        ShftDnLBtn = 1 << 9,
        PowerupLBtn = 1 << 10,
        OnoffLBtn = 1 << 11,
        ShftUpRBtn = 1 << 12,
        ShftDnRBtn = 1 << 13,
        PowerupRBtn = 1 << 16,
        OnoffRBtn = 1 << 17
    }

    public enum ResponseOptions : uint
    {
        None = 0,
        StatusOnly = 1,
        Full = 2
    }

    public enum RideAnalogLocation
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3
    }

    /// <summary>
    /// Each call to Next yields a byte, so ids are limited to 0–255.
    /// </summary>
    public interface IMsgIdGenerator
    {
        byte Next();
    }
}
