using Sydenor.Backend.Device.Ant.Common;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// Value of <see cref="SdmPage.MainDataPage0X01"/> stride and speed page.
    /// </summary>
    public class SdmMainDataPageValue : SdmBaseDataPageValue
    {
        /// <inheritdoc />
        public SdmMainDataPageValue(byte[] data) : base(data)
        {
        }
    }
}
