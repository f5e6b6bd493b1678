/*
 * Adds no members; the CadenceRevolution that CadenceDevice reads comes from the base class.
 */
namespace Sydenor.Backend.Device.Ant.Cadence
{
    public class CommonCadencePageValue : BaseCadencePageValue
    {
        public CommonCadencePageValue(byte[] data) : base(data)
        {
        }
    }
}
