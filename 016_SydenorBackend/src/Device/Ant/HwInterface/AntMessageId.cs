namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Id byte of a message from the ANT radio. The hex suffix in each name repeats the byte;
    /// several names share one byte, so compare by value, not by name.
    /// </summary>
    public enum AntMessageId : byte
    {
        ResponseEvent0X40 = 0x40,
        BroadcastData0X4E = 0x4E,
        ResponseBroadcastData0X4E = 0x4E,
        AcknowledgedData0X4F = 0x4F,
        ResponseAcknowledgedData0X4F = 0x4F,
        BurstData0X50 = 0x50,
        ResponseBurstTransferData0X50 = 0x50,
        ExtBroadcastData0X5D = 0x5D,
        ResponseExtendedBroadcastData0X5D = 0x5D,
        EventScanAndAckData0X5D = 0x5D,
        ExtAcknowledgedData0X5E = 0x5E,
        ResponseExtendedAcknowledgedData0X5E = 0x5E,
        ResponseScanChannelId0X5E = 0x5E,
        ExtBurstData0X5F = 0x5F,
        ResponseExtendedBurstData0X5F = 0x5F,
        EventAdvancedBurst0X5F = 0x5F
    }
}
