/*
 * Builds device advertisement data from a network service found through zeroconf: MAC address,
 * serial, name, hex-decoded manufacturer bytes and BLE service UUIDs all come from the TXT record.
 * Merge combines two snapshots of the same device into a new instance and leaves both inputs
 * unchanged. CreateDeviceInfo then turns the combined data into a DeviceInfo keyed by the MAC
 * address, with "ip:port" as the physical address.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.HwInterface;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Device.WahooFtnp.Tcp;
using Sydenor.Backend.Network.Zeroconf;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.WahooFtnp.Model
{
	public class WftnpAdvertisementInfo : Ble.Scan.IBleServiceAdvertisementInfo
	{
		private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleAdapter;

		/// <summary>
		/// Chains to the service-info constructor first, then adds the endpoint, because that
		/// constructor only reads the TXT record and name.
		/// </summary>
		public WftnpAdvertisementInfo(INetService netService) : this(netService.Info)
		{
			IpAddress = netService.IpAddress;
			Port = netService.Port;
		}

		private List<Guid> services = new List<Guid>();
		public byte[] ManufactureData { get; private set; } = Array.Empty<byte>();

		public WftnpAdvertisementInfo(
			INetServiceInfo serviceInfo
		)
		{
			// Rssi is fixed at -1 because a network service reports no signal strength.
			Rssi = -1;			
			UpdateByServiceInfo(serviceInfo);
		}

		/// <summary>
		/// Used only by Merge, which fills every field through an object initializer.
		/// </summary>
		private WftnpAdvertisementInfo()
		{
		}

		/// <summary>
		/// Not used.
		/// </summary>
		public int Rssi { get; private set; }

		/// <summary>
		/// Returns this unchanged when the new info is null or of another advertisement type, so a
		/// merge never loses data because of a mismatched input.
		/// </summary>
		public IAdvertisementInfo Merge(IAdvertisementInfo newInfo)
		{
			if (newInfo == null)
			{
				return this;
			}

			if (!(newInfo is WftnpAdvertisementInfo target))
			{
				if (Debug)
				{
					Log.Debug("Wrong type of adv info, should be: {ExpectedType}, is: {CurrentType}",
						nameof(WftnpAdvertisementInfo), newInfo.GetType().Name);
				}
				return this;
			}

			// Values from the newer info win wherever they are non-null, or non-empty for strings.
			// For example, a current Name of "A" merged with an empty new Name keeps "A". Rssi and
			// the services list are taken from the newer info as they are, and the new instance
			// shares that list object.
			var rval = new WftnpAdvertisementInfo
			{
				Rssi = target.Rssi,
				IpAddress = target.IpAddress ?? IpAddress,
				Port = target.Port ?? Port,
				MacAddress = target.MacAddress ?? MacAddress,
				ManufactureData = target.ManufactureData ?? ManufactureData,
				Name = !string.IsNullOrEmpty(target.Name) ? target.Name : Name,
				AdvName = !string.IsNullOrEmpty(target.AdvName) ? target.AdvName : AdvName,
				SerialNumber = !string.IsNullOrEmpty(target.SerialNumber) ? target.SerialNumber : SerialNumber,
				services = target.services
			};

			return rval;
		}

		private void UpdateByServiceInfo(INetServiceInfo si)
		{
			try
			{
				// Each step runs inside the try in order, so an exception at any step is logged
				// below and every later field keeps its default.
				MacAddress = si.TxtRecord["mac-address"];
				SerialNumber = si.TxtRecord["serial-number"];
				if (si.TxtRecord.TryGetValue("manufacturer-data", out var manufacturerData))
				{
					// Expects an even-length hex string in which each pair of characters is one
					// byte, for example "0A1B" becomes {0x0A, 0x1B}. A non-hex pair makes
					// Convert.ToByte throw, and the catch below logs it.
					if (!string.IsNullOrWhiteSpace(manufacturerData) && manufacturerData.Length % 2 == 0)
					{
						ManufactureData = new byte[manufacturerData.Length / 2];
						for (var i = 0; i < ManufactureData.Length; i++)
						{
							ManufactureData[i] = Convert.ToByte(manufacturerData.Substring(i * 2, 2), 16);
						}
					}
					else
					{
						Log.Error("Error parsing ManufacturerData for Wftnp device. Value: {Value}",
							manufacturerData);
					}
				}
				Name = si.Name;
				AdvName = si.Name;
				// parse services
				si.TxtRecord.TryGetValue("ble-service-uuids", out var serviceUuids);
				// If the key is missing, serviceUuids stays null and the parser returns an empty
				// array, so nothing is added. The values are appended, not replaced.
				services.AddRange(WftnpParser.ParseAdvServicesGuidList(serviceUuids));
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Error parsing service info for Wftnp device");
			}
		}

		public DeviceInfo CreateDeviceInfo()
		{
			// Attribute and source types are extracted from this instance's advertised data before
			// the builder runs.
			var (attrbiutes, sourceTypes) = BleDeviceInfoHelper.ExtractAttributesAndSources(this);

			return new DeviceInfo.DeviceInfoBuilder(ConnectionInterface.WFTNP, MacAddress)
				.WithName(Name)
				.WithPhysicalAddress(CreateAddress())
				.WithSourceTypes(sourceTypes)
				.WithAttributes(attrbiutes)
				.WithManufacturerData(ManufactureData)
				.WithSerial(SerialNumber)
				.Build();
		}

		public string MacAddress { get; private set; }

		[CanBeNull]
		public string Name { get; private set; }

		[CanBeNull]
		public string SerialNumber { get; private set; }

		public System.Net.IPAddress IpAddress { get; private set; }

		public int? Port { get; private set; }

		/// <summary>
		/// A device counts as connectable only with a known IP and a name that is not blank.
		/// </summary>
		public bool Connectible => IpAddress != null && !string.IsNullOrWhiteSpace(Name);

		public IReadOnlyList<Guid> Services => services;

		public string AdvName { get; private set; }

		public IReadOnlyDictionary<Guid, byte[]> ServiceData { get; } = null;
		private string CreateAddress()
		{
			// A null Port gives "ip:" with nothing after the colon.
			return $"{IpAddress}:{Port}";
		}


		private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
	}
}
