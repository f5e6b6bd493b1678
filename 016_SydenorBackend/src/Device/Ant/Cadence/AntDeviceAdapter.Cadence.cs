/*
 * Lists ANT+ cadence page numbers, counting up implicitly from 0x00 to 0x05.
 */
namespace Sydenor.Backend.Device.Ant.Cadence
{
    public enum CadencePage : byte
    {
        DefaultDataPage0X00 = 0x00,
        CumulativeOperatingTime0X01,
        ManufacturerInfo0X02,
        ProductInfo0X03,
        BatteryStatus0X04,
        MotionAndCadence0X05
    }
}
