namespace Sydenor.Backend.Device.Ant.HeartRate
{
    /// <summary>
    /// Heart rate data page numbers; the hex suffix in each name repeats the page byte.
    /// </summary>
    public enum HeartRatePage : byte
    {
        DefaultDataPage0X00 = 0x00,
        CumulativeOperatingTime0X01 = 0x01,
        ManufacturerInfo0X02 = 0x02,
        ProductInfo0X03 = 0x03,
        PreviousBeat0X04 = 0x04,
        SwimInterval0X05 = 0x05,
        Capabilities0X06 = 0x06,
        BatteryStatus0X07 = 0x07
    }
}
