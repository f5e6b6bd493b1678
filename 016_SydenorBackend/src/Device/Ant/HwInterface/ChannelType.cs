namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Channel type byte given when a channel is assigned; the hex suffix repeats the byte.
    /// </summary>
    public enum ChannelType : byte
    {
        BaseSlaveReceive0X00 = 0x00,
        AdvTxRxOnlyOrRxAlwaysWildCard0X40 = 0x40
    }
}
