using PeldaRia.Utils;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Response parameter of the Spin Down Control request: the speed window (uint16 each,
    /// 0.01 km/h) the rider has to reach before coasting down.
    /// </summary>
    public class SpinDownParams : BaseParams
    {
        private const double SpeedScale = 100.0;

        public double TargetSpeedLow { get; }
        public double TargetSpeedHigh { get; }

        public SpinDownParams(byte[] data) : base(data, 4)
        {
            TargetSpeedLow = BitConvertHelper.ToUInt16(data, 0) / SpeedScale;
            TargetSpeedHigh = BitConvertHelper.ToUInt16(data, 2) / SpeedScale;
        }

        public override int GetHashCode()
        {
            return (TargetSpeedLow.GetHashCode() * 397) ^ TargetSpeedHigh.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var writer = new MemoryStreamWriter();
            writer.Write((ushort)(TargetSpeedLow * SpeedScale));
            writer.Write((ushort)(TargetSpeedHigh * SpeedScale));
            return writer.GetBytes();
        }
    }
}
