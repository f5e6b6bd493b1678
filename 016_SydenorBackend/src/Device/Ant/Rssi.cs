/*
 * Holds one RSSI reading; IsValid accepts only measurement type 0x20.
 */
namespace Sydenor.Backend.Device.Ant
{
    public struct Rssi
    {
        public byte MeasurementType;
        public sbyte Value;
        public byte Threshold;

        public bool IsValid()
        {
            return this.MeasurementType == 0x20;
        }
    }
}
