/*
 * Reads the battery fields of a cadence page. No level byte is passed, so the level is derived
 * from the life status.
 */
namespace Sydenor.Backend.Device.Ant.Cadence
{
    using Common;

    public class CadenceBatteryPageValue : BaseCadencePageValue
    {
        public BatteryStatus BatteryStatus { get; }

        public CadenceBatteryPageValue(byte[] data)
          : base(data)
        {
            BatteryStatus = new BatteryStatus(null, data[2], data[3]);
        }
    }
}
