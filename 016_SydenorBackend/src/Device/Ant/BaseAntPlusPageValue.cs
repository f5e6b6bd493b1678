using System;

namespace Sydenor.Backend.Device.Ant
{
    /// <summary>
    /// Page value specific to ANT+ devices, used to parse common page data, defined in doc 3.1
    /// </summary>
    public abstract class BaseAntPlusPageValue : BasePageValue
    {
        protected BaseAntPlusPageValue(AntDeviceType deviceType, byte[] data) : base(deviceType, data)
        {
            // Byte 0 of every ANT+ page is the page number.
            Page = data[0];
        }

        public byte Page { get; }

        /// <summary>
        /// Guards against passing a page to the wrong reader class.
        /// </summary>
        protected void CheckPage(AntPlusCommonPage page)
        {
            if (this.Page != (byte) page)
            {
                throw new ArgumentException($"Mismatching page reader used, page: {this.Page}, should be: {page}");
            }
        }

        public static AntPlusCommonPage ParsePageType(byte b)
        {
            // Unchecked cast; any byte is accepted, validation happens in the caller's switch.
            return (AntPlusCommonPage) b;
        }
    }
}
