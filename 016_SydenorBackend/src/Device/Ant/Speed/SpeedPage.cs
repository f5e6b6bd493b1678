namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <summary>
    /// Speed sensor data page numbers; the hex suffix in each name repeats the page byte.
    /// </summary>
    public enum SpeedPage : byte
    {
        DefaultDataPage0X00 = 0x00,
        CumulativeOperatingTime0X01 = 0x01,
        ManufacturerInfo0X02 = 0x02,
        ProductInfo0X03 = 0x03,
        BatteryStatus0X04 = 0x04,
        MotionAndSpeed0X05 = 0x05
    }
}
