/*
 * Decodes the seven-byte PnP ID characteristic into vendor id source, vendor id, product id and
 * product version.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.DeviceInformation
{
	public enum VendorIdSource : byte
	{
		BluetoothSigAssignedCompanyIdentifier = 0x01,
		UsbImplementerForumAssignedVendorId = 0x02
	}

	public struct PnPId
	{
		public VendorIdSource VendorIdSource { get; }
		public ushort VendorId { get; }
		public ushort ProductId { get; }
		public ushort ProductVersion { get; }

		public PnPId(VendorIdSource vendorIdSource, ushort vendorId, ushort productId, ushort productVersion)
		{
			VendorIdSource = vendorIdSource;
			VendorId = vendorId;
			ProductId = productId;
			ProductVersion = productVersion;
		}
	}

	public class PnPIdCharacteristicValue : SuccessOnlyCharacteristicValue
	{
		public PnPId PnPId { get; }

		public PnPIdCharacteristicValue(byte[] data) : base(BleApi.Characteristics.PnPId, data)
		{
			// Byte 0 holds the vendor id source and offsets 1, 3 and 5 each hold a 16-bit field,
			// so exactly 7 bytes are required.
			if (data == null || data.Length != 7)
			{
				throw new ArgumentException($"Invalid data for {Id.ToLogString()} {data?.ToHexString()}.", nameof(data));
			}

			// The source byte is cast without a check, so any value other than 1 or 2 becomes an
			// undefined VendorIdSource value.
			PnPId = new PnPId((VendorIdSource)BitConvertHelper.ToUInt8(data, 0),
									BitConvertHelper.ToUInt16(data, 1),
									BitConvertHelper.ToUInt16(data, 3),
									BitConvertHelper.ToUInt16(data, 5));
		}
	}
}
