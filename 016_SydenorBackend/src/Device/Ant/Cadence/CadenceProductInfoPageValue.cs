/*
 * Wraps bytes 1, 2 and 3 in a ProductInfo from the heart rate namespace, which CadenceDevice reads
 * for the model and revision numbers.
 */
using Sydenor.Backend.Device.Ant.HeartRate;

namespace Sydenor.Backend.Device.Ant.Cadence
{
    public class CadenceProductInfoPageValue : BaseCadencePageValue
    {
        public ProductInfo ProductInfo { get; }

        public CadenceProductInfoPageValue(byte[] data) : base(data)
        {
            ProductInfo = new ProductInfo(data[1], data[2], data[3]);
        }
    }
}
