/*
 * Identifies a BLE event source at one of three depths: a peripheral address alone, that address
 * plus a service id, or both plus a characteristic id. Equality and hashing both treat a null id
 * as absent.
 */
using System;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.Ble.HwInterface
{
	internal partial struct BleSourceIdentifier : IEquatable<BleSourceIdentifier>
	{
		public string Address { get; }
		public string ServiceUuid { get; }
		public string CharacteristicUuid { get; }

		public static BleSourceIdentifier FromPeripheral(BlePeripheralInfo peripheral)
			=> new BleSourceIdentifier(peripheral.Address, null, null);

		public static BleSourceIdentifier FromService(BleServiceInfo service)
			=> new BleSourceIdentifier(service.Peripheral.Address,
				service.Id.OsxString(), null);

		public static BleSourceIdentifier FromCharacteristic(BleCharacteristicInfo characteristic)
			=> new BleSourceIdentifier(characteristic.Peripheral.Address,
				characteristic.Service.Id.OsxString(),
				characteristic.Id.OsxString());

		/// <summary>
		/// Addresses must match. Each id must be null on both sides or equal on both sides, so a
		/// peripheral-only identifier never equals one that carries a service id.
		/// </summary>
		public bool Equals(BleSourceIdentifier other)
		{
			if (!Address.Equals(other.Address))
			{
				return false;
			}

			if (ServiceUuid != null || other.ServiceUuid != null)
			{
				if (!(ServiceUuid?.Equals(other.ServiceUuid) ?? false))
				{
					return false;
				}
			}

			if (CharacteristicUuid != null || other.CharacteristicUuid != null)
			{
				if (!(CharacteristicUuid?.Equals(other.CharacteristicUuid) ?? false))
				{
					return false;
				}
			}

			return true;
		}

		public override bool Equals(object other) =>
			other != null && GetType() == other.GetType() && Equals((BleSourceIdentifier) other);

		/// <summary>
		/// Starts at 17 and folds in each non-null part as hash*23+part. With only an address the
		/// result is 391 plus the address hash.
		/// </summary>
		public override int GetHashCode()
		{
			var hash = 17;

			hash = hash * 23 + Address.GetHashCode();
			if (ServiceUuid != null)
			{
				hash = hash * 23 + ServiceUuid.GetHashCode();
			}

			if (CharacteristicUuid != null)
			{
				hash = hash * 23 + CharacteristicUuid.GetHashCode();
			}

			return hash;
		}
	}
}
