/*
 * Reads a fixed set of Device Information characteristics and publishes each parsed value as a
 * characteristic change. The set covers manufacturer name, revisions, model, serial number and PnP
 * ID. Discovery records each wanted characteristic it finds and starts a read for it. Each read
 * result is parsed as a PnP ID or as a UTF-8 string and forwarded. The service takes no commands
 * and passes no device settings to its base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble.DeviceInformation
{
	public class DeviceInformationService : BleService
	{
		/// <summary>
		/// Holds the ids of wanted characteristics seen during discovery; its count alone decides
		/// readiness.
		/// </summary>
		private readonly List<Guid> foundCharacteristics;

		private readonly Guid[] characteristicsToRead = new[]
		{
			BleApi.Characteristics.ManufactureNameString,
			BleApi.Characteristics.FirmwareRevision,
			BleApi.Characteristics.HardwareRevision,
			BleApi.Characteristics.SoftwareRevision,
			BleApi.Characteristics.ModelNumber,
			BleApi.Characteristics.SerialNumber,
			BleApi.Characteristics.PnPId,
		};

		internal DeviceInformationService(BleServiceInfo service, IBleHwInterface hwInterface,
													ServiceStateChanged serviceStateChanged,
													ServiceCapabilitiesUpdated serviceCapabilitiesUpdated)
			: base(service, null, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
		{
			foundCharacteristics = new List<Guid>();
		}

		protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
		{
			response.Data.ForEach(characteristic =>
			{
				// Characteristics outside characteristicsToRead are ignored and never read.
				if (characteristicsToRead.Any(characteristic.MatchGuid))
				{
					AddAndReadCharacteristic(characteristic);
				}
			});

			// The service is Ready as soon as at least one wanted characteristic is found, even
			// before any read has finished.
			State = CheckState() ? ServiceState.Ready : ServiceState.Failed;
		}

		protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) => null;

		/// <summary>
		/// Read results never change this count, so the outcome of a read does not affect it.
		/// </summary>
		protected override bool CheckState() => foundCharacteristics.Count > 0;

		private void AddAndReadCharacteristic(BleCharacteristicInfo characteristic)
		{
			foundCharacteristics.Add(characteristic.Id);
			ReadCharacteristic(characteristic, CharacteristicRead);
		}

		private void CharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
		{
			// PnP ID is the only binary value in the list; every other characteristic is decoded
			// as a UTF-8 string under its own id.
			if (characteristic.MatchGuid(BleApi.Characteristics.PnPId))
			{
				ProcessCharacteristicResponse(characteristic, response,
														(info, bleResponse) => new PnPIdCharacteristicValue(bleResponse.Data));
			}
			else
			{
				ProcessCharacteristicResponse(characteristic, response,
														(info, bleResponse) => new UTF8StringValue(characteristic.Id, bleResponse.Data));
			}
		}

		private void ProcessCharacteristicResponse<TResponseValue>(BleCharacteristicInfo characteristic,
																					  BleResponse<byte[]> response,
																					  Func<BleCharacteristicInfo, BleResponse<byte[]>, TResponseValue> valueCreator)
			where TResponseValue : BaseCharacteristicValue
		{
			// A value whose check does not return Success is dropped without notifying listeners.
			if (CheckCharacteristicResponse(characteristic, response, valueCreator, out TResponseValue value)
				!= CommandResponseCode.Success)
			{
				return;
			}

			InvokeCharacteristicChanged(value);
		}
	}
}
