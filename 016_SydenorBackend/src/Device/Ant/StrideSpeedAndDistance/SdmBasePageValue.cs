/*
 * Base class for stride speed and distance pages. It fixes the device type and exposes the page
 * number from byte 0, and every page reports Success as its response code.
 */
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// #72 pg38. See page content and details on page 53
    /// </summary>
    public abstract class SdmBasePageValue : BasePageValue
    {
        public static SdmPage ParsePageType(byte b) => (SdmPage)b;

        public SdmPage Page { get; }

        protected SdmBasePageValue(byte[] data) : base(AntDeviceType.StrideSpeedAndDistance, data)
        {
            // Byte 0 is cast to SdmPage without a range check, so values the enum does not name
            // are kept as they are.
            Page = ParsePageType(RawData[0]);
        }

        public override CommandResponseCode ToDeviceCommandResponseCode() => CommandResponseCode.Success;
    }
}
