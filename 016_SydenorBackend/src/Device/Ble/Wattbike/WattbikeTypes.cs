using JetBrains.Annotations;

namespace Sydenor.Backend.Device.Ble.Wattbike
{
    [UsedImplicitly]
    [PublicAPI]
    public enum WattbikeCommand : byte
    {
        // ReSharper disable once UnusedMember.Global
        SystemInit = 0x39,
        SetWeight = 0xBB,
        SetGear = 0xB5,
        GetGear = 0xB6,
        GetGradient = 0xB8,
        GetErgMode = 0xBA,
        BikeRightShifterEvent = 0xF0,
        BikeLeftShifterEvent = 0xC9,
        // The names the packet factory and the response value use for the same commands: the
        // init packet is echoed as SystemInit, the gear request is answered as GetGear.
        SetGlobalMessage = SystemInit,
        SimulationParameters = SetWeight,
        GetCurrentGear = GetGear,
        // Messages the bike sends unasked (not handled, only length-checked); their numbers are
        // not known from this code.
        BikeConfiguration = 0x3A,
        AtomStatusMessage = 0x3B,
    }

    /// <summary>
    /// Model identifier values as the device reports them.
    /// </summary>
    [PublicAPI]
    public enum WattbikeModel
    {
        Atom = 0x1A,
        AtomX = 0x1E,
        Proton = 0x1F,
    }

    public enum ShifterSide : byte
    {
        Left = 0,
        Right = 1
    }

    public enum ShifterEventType : byte
    {
        Click = 0x01,
        LongPress = 0x04
    }

    /// <summary>
    /// One bit per button, so a combined press can carry more than one value.
    /// </summary>
    public enum ShifterButton : byte
    {
        Plus = 0x02,
        Minus = 0x04,
        Action = 0x08
    }
}
