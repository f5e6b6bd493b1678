/*
 * Exposes a characteristic's raw bytes as UTF-8 text, decoded on each read, and as an empty string
 * when there is no data.
 */
using System;
using System.Text;

namespace Sydenor.Backend.Device.Ble.Characteristic
{
    public class UTF8StringValue : SuccessOnlyCharacteristicValue
    {
        public string Value => RawData == null ? string.Empty : Encoding.UTF8.GetString(RawData);

        public UTF8StringValue(Guid characteristic, byte[] data) : base(characteristic, data)
        {
        }
    }
}
