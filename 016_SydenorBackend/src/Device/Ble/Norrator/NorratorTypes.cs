using System;

namespace Sydenor.Backend.Device.Ble.Norrator
{
    [Flags]
    public enum NorratorButtonStatus : byte
    {
        None = 0,
        /// <summary>
        /// Each button or shifter takes one bit, so several can be pressed in the same report.
        /// </summary>
        Button1 = 1 << 0x00,
        Button2 = 1 << 0x01,
        Button3 = 1 << 0x02,
        Button4 = 1 << 0x03,
        Shifter1 = 1 << 0x04,
        Shifter2 = 1 << 0x05,
        Shifter3 = 1 << 0x06
    }

    /// <summary>
    /// Each key packs three bytes as (a &lt;&lt; 16) | (b &lt;&lt; 8) | c; for example
    /// TargetPowerWatts = 0x0C0003 = 786435.
    /// </summary>
    public enum NorratorOdinKey : uint
    {
        TargetPowerWatts = (0x0c << 16) | (0x00 << 8) | 0x03,
        SimGradePercent = (0x0c << 16) | (0x00 << 8) | 0x05,
        SimWindSpeed = (0x0c << 16) | (0x00 << 8) | 0x04,
        SimAirResistance = (0x0c << 16) | (0x00 << 8) | 0x06,
        RiderWeightKg = (0x0c << 16) | (0x00 << 8) | 0x09,
        SimRollingResistance = (0x0c << 16) | (0x00 << 8) | 0x0a,
    }

    /// <summary>
    /// Names which Norrator characteristic a message uses: asynchronous, or the receive or transmit
    /// side of the synchronous channel.
    /// </summary>
    public enum NorratorCharacteristicType
    {
        Async,
        SyncRx,
        SyncTx
    }
}
