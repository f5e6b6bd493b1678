// Stand-in for ANT_Managed_Library.ANT_DeviceInfo (the ANT+ USB stick library): the USB strings
// of a stick; the stand-in's stick has none.
namespace ANT_Managed_Library
{
    public class ANT_DeviceInfo
    {
        private readonly string productDescription;
        private readonly string serialString;

        public ANT_DeviceInfo(string productDescription, string serialString)
        {
            this.productDescription = productDescription;
            this.serialString = serialString;
        }

        public string printProductDescription() => productDescription;

        public string printSerialString() => serialString;
    }
}
