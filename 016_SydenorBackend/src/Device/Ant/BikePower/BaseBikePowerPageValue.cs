/*
 * Common base for bike power pages. It tags each page with the bike power device type and reads
 * the page number from byte 0, which subclasses verify with CheckPage before trusting their other
 * fields.
 */
using System;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public abstract class BaseBikePowerPageValue : BaseAntPlusPageValue
    {
        protected BaseBikePowerPageValue(byte[] data) : base(AntDeviceType.BikePower, data)
        {
            Page = ParsePageType(data[0]);
        }

        public static BikePowerPage ParsePageType(byte b)
        {
            // This is a plain cast, so a byte with no named member becomes an unnamed enum value
            // instead of causing an error.
            return (BikePowerPage) b;
        }

        public BikePowerPage Page { get; }

        protected void CheckPage(BikePowerPage page)
        {
            if (Page != page)
            {
                throw new ArgumentException($"Mismatching page reader used, page: {Page}, should be: {page}");
            }
        }

        public override CommandResponseCode ToDeviceCommandResponseCode()
        {
            return CommandResponseCode.Success;
        }
    }
}
