using PeldaRia.Maths;
using PeldaRia.Utils;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Target power of the Set Target Power request: a signed 16-bit value in watts.
    /// </summary>
    public class PowerParams : BaseParams
    {
        public short Power { get; }

        public PowerParams(int power)
        {
            // Out-of-range input saturates instead of wrapping.
            Power = (short)VTMath.Clamp(power, short.MinValue, short.MaxValue);
        }

        public PowerParams(byte[] data) : base(data, 2)
        {
            Power = BitConvertHelper.ToInt16(data, 0);
        }

        public override int GetHashCode()
        {
            return Power.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var writer = new MemoryStreamWriter();
            writer.Write(Power);
            return writer.GetBytes();
        }
    }
}
