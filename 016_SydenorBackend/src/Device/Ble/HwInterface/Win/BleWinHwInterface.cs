/*
 * Windows BLE hardware interface: one background main thread handles scanning and creates one GATT
 * thread per peripheral, and this class turns their events into the base class's callbacks and
 * events. Each request registers a callback keyed by peripheral, service or characteristic and
 * then starts GATT work. The matching Gatt* handler later removes and invokes that callback, and a
 * failed start is sent through the same handler at once. Advertisements fill caches keyed by the
 * 12-digit hex address. These caches feed scan records and decide whether a peripheral can be
 * connected directly or must wait in the scan-connect set for its next advertisement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win
{
	public sealed class BleWinHwInterface : BaseBleHwInterface
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		/// <summary>
		/// Per-address advertising record. LastSeen is compared with the clock to decide whether
		/// the peripheral was heard recently enough to connect without scanning.
		/// </summary>
		private class PeripheralAdvertising
		{
			public static TimeSpan DefaultSampleValidTimeSpan { get; } = TimeSpan.FromSeconds(5.0);

			public TimeSpan LastSeen { get; set; }
			public WinBlePeripheralInfo PeripheralInfo { get; set; }


			public bool IsValid(TimeSpan currentTime)
			{
				return IsValid(currentTime, DefaultSampleValidTimeSpan);
			}

			/// <summary>
			/// Valid only while strictly less than the window has passed: with LastSeen at 10 s and
			/// the 5 s default, 14 s is valid and 15 s is not.
			/// </summary>
			public bool IsValid(TimeSpan currentTime, TimeSpan validTimeSpan)
			{
				return currentTime - LastSeen < validTimeSpan;
			}
		}

		/// <summary>
		/// Single shared instance, built on the first GetInterface call and cleared in DoDispose so
		/// a later call builds a fresh one.
		/// </summary>
		private static BleWinHwInterface hwInterface;
		private WclBleMainThread wclMainThread;

		/// <summary>
		/// Advertising records keyed by uppercase 12-digit hex address; no code in this class
		/// removes entries.
		/// </summary>
		private readonly Dictionary<string, PeripheralAdvertising> pCache = new Dictionary<string, PeripheralAdvertising>();
		/// <summary>
		/// Latest manufacturer data per address; each new advertisement replaces the previous
		/// bytes.
		/// </summary>
		private readonly Dictionary<string, byte[]> mCache = new Dictionary<string, byte[]>();
		private readonly BleServiceDataCache sdCache = new BleServiceDataCache();

		/// <summary>
		/// Peripherals whose GATT thread existed but could not take work when a connect was
		/// requested. Their advertisements are ignored until GattThreadStopped, a disconnect or a
		/// release drops them.
		/// </summary>
		private readonly HashSet<BlePeripheralInfo> pendingConnectionRequests = new HashSet<BlePeripheralInfo>();
		/// <summary>
		/// Peripherals waiting for their next advertisement before a GATT thread is created and
		/// connected. While this set is non-empty the watcher keeps running.
		/// </summary>
		private readonly HashSet<BlePeripheralInfo> scanConnect = new HashSet<BlePeripheralInfo>();

		/// <summary>
		/// Verbose logging needs both the logger's debug level and the config switch.
		/// </summary>
		private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleHwInterface;
        
		/// <summary>
		/// Builds the error code table, then hooks every handler before Start, so events raised as
		/// soon as the thread runs already reach this object.
		/// </summary>
		private BleWinHwInterface()
		{
			WclBleErrorsExtension.InitializeErrorCodeTable();

			wclMainThread = new WclBleMainThread();

			wclMainThread.ScanInfoReceived += WatcherScanInfoReceived;
			wclMainThread.ManagerStatusChanged += ManagerStatusChanged;
			wclMainThread.GattThreadStopped += GattThreadStopped;
			wclMainThread.AdvertisementManufactureDataReceived += OnAdvertisementManufactureDataReceived;
			wclMainThread.AdvertisementServiceDataReceived += OnAdvertisementServiceDataReceived;

			wclMainThread.Start();
		}

		public static BleWinHwInterface GetInterface() => hwInterface ?? (hwInterface = new BleWinHwInterface());

		/// <summary>
		/// Registers the callback first, because every path completes through callbacks stored for
		/// the peripheral. If a scan-connect is already waiting, the advertisement handler finishes
		/// the job. With no GATT thread, a peripheral advertised connectably within the last five
		/// seconds is connected at once; otherwise it is scanned for. An existing thread that can
		/// take work is reused. One that cannot is marked pending and scanned for, so its
		/// advertisements are skipped until that thread stops.
		/// </summary>
		protected override void DoConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback)
		{
			callbacks.Add(peripheral, callback);

			if (scanConnect.Contains(peripheral))
			{
				return;
			} 

			var client = wclMainThread.GetGattThread(peripheral);

			if (client == null)
			{
				if (IsKnownPeripheral(peripheral))
				{
					client = SetUpGattClient(peripheral);
					ConnectInternal(client);
				}
				else
				{
					StartScanConnect(peripheral);
				}

				return;
			}

			if (client.CanLoadWork)
			{
				ConnectInternal(client);
			}
			else
			{
				pendingConnectionRequests.Add(peripheral);
				StartScanConnect(peripheral);
			}
		}

		/// <summary>
		/// With a live GATT thread, clears the peripheral's stored callbacks, keeps only this one,
		/// and disconnects; GattDisconnected completes the call. A peripheral only waiting in
		/// scan-connect is dropped from it and reported as successfully disconnected. An unknown
		/// peripheral is reported as a failure. Both of these cases invoke stored callbacks and
		/// raise the event immediately.
		/// </summary>
		protected override void DoDisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(peripheral);

			if (gattClient != null && gattClient.CanLoadWork)
			{
				callbacks.Clear(peripheral);
				callbacks.Add(peripheral, callback);
				gattClient.Disconnect();
				return;
			}

			if (scanConnect.Contains(peripheral))
			{
				scanConnect.Remove(peripheral);
				StopWatcherIfNeeded();
				
				var response = new BleResponse {IsSuccess = true};
				callbacks.GetCallbacks<PeripheralDisconnectedCallback>(peripheral)
					.ForEach(c => c(this, peripheral, response));
				SafeInvoke(peripheralDisconnectedEvent, this, peripheral, response);
			}
			else
			{
				Log.Error("Try do disconnect unknown device {Peripheral}", peripheral);
				var response = new BleResponse {IsSuccess = false};
				callbacks.GetCallbacks<PeripheralDisconnectedCallback>(peripheral)
					.ForEach(c => c(this, peripheral, response));
				SafeInvoke(peripheralDisconnectedEvent, this, peripheral, response);
			}

			// Runs on the scan-connect and unknown paths, so later advertisements for this
			// peripheral are no longer skipped.
			pendingConnectionRequests.Remove(peripheral);
		}

		/// <summary>
		/// Needs a running GATT thread. The callback is keyed by the service. A non-success code
		/// from starting discovery is fed straight into GattCharacteristicsDiscovered, so the
		/// caller sees it the same way as a later failure. Without a running thread,
		/// CharacteristicsDiscoveredCallback entries stored under the peripheral receive a failed
		/// response with no data.
		/// </summary>
		protected override void DoDiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(service.Peripheral);

			if (gattClient != null && gattClient.IsRunning)
			{
				callbacks.Add(service, callback);
				var result = gattClient.DiscoverCharacteristics(service);
				if (!WclBleErrors.IsSuccessCode(result))
				{
					var discoverCharacteristicsEvent = new BleResponse<List<BleCharacteristicInfo>>
					{
						IsSuccess = false,
						Error = new BleHwInterfaceError(result, "WclBleGattClientErrorDomain",
							$"Error discovering characteristics - {result}")
					};
					GattCharacteristicsDiscovered(gattClient, service, discoverCharacteristicsEvent);
				}
			}
			else
			{
				if (Debug)
				{
					Log.Debug("Called {Name} method for peripheral in invalid state. GATT not connected or terminating [{Device}]", nameof(DiscoverCharacteristic), service.Peripheral.ToLogObject());
				}

				callbacks.GetCallbacks<CharacteristicsDiscoveredCallback>(service.Peripheral)
					.ForEach(s => s(this, service, new BleResponse<List<BleCharacteristicInfo>>
					{
						IsSuccess = false
					}));
			}
		}

		/// <summary>
		/// Same pattern as characteristic discovery but keyed by the peripheral; a failed start is
		/// routed through GattServicesDiscovered.
		/// </summary>
		protected override void DoDiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(peripheral);

			if (gattClient != null && gattClient.IsRunning)
			{
				callbacks.Add(peripheral, callback);
				var result = gattClient.DiscoverServices();
				if (!WclBleErrors.IsSuccessCode(result))
				{
					var discoverServicesEvent = new BleResponse<List<BleServiceInfo>>
					{
						IsSuccess = false,
						Error = new BleHwInterfaceError(result, "WclBleGattClientErrorDomain",
							$"Error discovering services - {result}")
					};
					GattServicesDiscovered(gattClient, discoverServicesEvent);
				}
			}
			else
			{
				if (Debug)
				{
					Log.Debug("Called {Name} method for peripheral in invalid state. GATT not connected or terminating [{Device}]", nameof(DiscoverServices), peripheral.ToLogObject());
				}

				callbacks.GetCallbacks<ServicesDiscoveredCallback>(peripheral)
					.ForEach(s =>
					{
						s(this, peripheral, new BleResponse<List<BleServiceInfo>>
						{
							IsSuccess = false
						});
					});
			}
		}

		/// <summary>
		/// Unhooks every main-thread handler before stopping that thread, then clears the singleton
		/// so GetInterface creates a new instance.
		/// </summary>
		protected override void DoDispose()
		{
			wclMainThread.ScanInfoReceived -= WatcherScanInfoReceived;
			wclMainThread.ManagerStatusChanged -= ManagerStatusChanged;
			wclMainThread.GattThreadStopped -= GattThreadStopped;
			wclMainThread.AdvertisementManufactureDataReceived -= OnAdvertisementManufactureDataReceived;
			wclMainThread.AdvertisementServiceDataReceived -= OnAdvertisementServiceDataReceived;
			wclMainThread.Stop();
			wclMainThread = null;

			hwInterface = null;
			pendingConnectionRequests.Clear();
		}

		/// <summary>
		/// Returns a fresh, unnamed peripheral object rather than the cached one, or null for a
		/// null or empty address.
		/// </summary>
		protected override BlePeripheralInfo DoGetPeripheral(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return null;
			}

			return new WinBlePeripheralInfo(address, null);
		}

		/// <summary>
		/// Starts a read whose result, or an immediate failure code, reaches
		/// GattCharacteristicRead. That handler invokes the stored callback and also raises the
		/// shared read event.
		/// </summary>
		protected override void DoReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(characteristic.Peripheral);

			if (gattClient != null && gattClient.IsRunning)
			{
				callbacks.Add(characteristic, callback);
				var result = gattClient.ReadCharacteristicValue(characteristic);
				if (!WclBleErrors.IsSuccessCode(result))
				{
					var readCharacteristicEvent = new BleResponse<byte[]>
					{
						IsSuccess = false,
						Error = new BleHwInterfaceError(result, "WclBleGattClientErrorDomain",
							$"Error reading characteristic - {result}")
					};
					GattCharacteristicRead(gattClient, characteristic, readCharacteristicEvent);
				}
			}
			else
			{
				if (Debug)
				{
					Log.Debug("Called {Name} method for peripheral in invalid state. GATT not connected or terminating [{Device}]", nameof(ReadCharacteristic), characteristic.Peripheral.ToLogObject());
				}

				callbacks.GetCallbacks<CharacteristicReadCallback>(characteristic.Peripheral)
					.ForEach(s => s(this, characteristic, new BleResponse<byte[]>
					{
						IsSuccess = false
					}));
			}
		}

		/// <summary>
		/// Clears callbacks, then unhooks the GATT thread's handlers before stopping it, so later
		/// events from it no longer reach this object. Finally drops the peripheral from both
		/// waiting sets and checks whether the watcher can stop.
		/// </summary>
		protected override void DoReleasePeripheral(BlePeripheralInfo peripheral)
		{
			CleanUpPeripheral(peripheral);

			var gattClient = wclMainThread.GetGattThread(peripheral);
			if (gattClient != null)
			{
				CleanGattClient(gattClient);
				gattClient.Stop();
			}

			scanConnect.Remove(peripheral);
			pendingConnectionRequests.Remove(peripheral);
			StopWatcherIfNeeded();
		}

		/// <summary>
		/// Only one discovery callback is kept, and a new scan replaces it. A null callback throws
		/// ArgumentNullException before the watcher starts.
		/// </summary>
		protected override void DoScanForPeripheralsWithServices(List<Guid> serviceUuid, PeripheralDiscoveredCallback callback)
		{
			peripheralDiscoveredCallback = callback ?? throw new ArgumentNullException(nameof(callback), "PeripheralDiscovered callback can not be null");

			wclMainThread.StartWatcher();
		}

		/// <summary>
		/// Clearing the callback first lets StopWatcherIfNeeded stop the watcher unless a
		/// scan-connect still needs it.
		/// </summary>
		protected override void DoStopScan()
		{
			peripheralDiscoveredCallback = null;
			StopWatcherIfNeeded();
		}

		/// <summary>
		/// The subscription result arrives through GattCharacteristicSubscribed, and a failed start
		/// is routed through it at once.
		/// </summary>
		protected override void DoSubscribeCharacteristic(BleCharacteristicInfo characteristic, CharacteristicNotificationEnabledCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(characteristic.Peripheral);

			if (gattClient != null && gattClient.IsRunning)
			{
				callbacks.Add(characteristic, callback);
				var status = gattClient.SubscribeCharacteristic(characteristic);
				if (!WclBleErrors.IsSuccessCode(status))
				{
					var setCharacteristicNotifyEvent = new BleResponse<List<BleServiceInfo>>
					{
						IsSuccess = false,
						Error = new BleHwInterfaceError(status, "WclBleGattClientErrorDomain",
							$"Error subscribing characteristic - {status}")
					};
					GattCharacteristicSubscribed(gattClient, characteristic, setCharacteristicNotifyEvent);
				}
			}
			else
			{
				if (Debug)
				{
					Log.Debug("Called {Name} method for peripheral in invalid state. GATT not connected or terminating [{Device}]", nameof(SubscribeCharacteristic), characteristic.Peripheral);
				}

				callbacks.GetCallbacks<CharacteristicNotificationEnabledCallback>(characteristic.Peripheral)
					.ForEach(s => s(this, characteristic, new BleResponse()
					{
						IsSuccess = false
					}));
			}
		}

		/// <summary>
		/// Returns true only when the write was handed to the GATT thread with a success code.
		/// Every failure response carries the write type in Data. Completion is reported through
		/// GattCharacteristicWrote, which also raises the shared write event.
		/// </summary>
		protected override bool DoWriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, BleCharacteristicWriteType writeType, CharacteristicWroteCallback callback)
		{
			var gattClient = wclMainThread.GetGattThread(characteristic.Peripheral);

			if (gattClient != null && gattClient.IsRunning)
			{
				callbacks.Add(characteristic, callback);
				var result = gattClient.WriteCharacteristic(characteristic, data);
				if (!WclBleErrors.IsSuccessCode(result))
				{
					var characteristicWroteEvent = new BleResponse<BleCharacteristicWriteType>
					{
						IsSuccess = false,
						Error = new BleHwInterfaceError(result, "WclBleGattClientErrorDomain",
							$"Error write characteristic - {result}"),
						Data = writeType
					};
					GattCharacteristicWrote(gattClient, characteristic, characteristicWroteEvent);
					return false;
				}

				return true;
			}
			else
			{
				if (Debug)
				{
					Log.Debug("Called {Name} method for peripheral in invalid state. GATT not connected or terminating [{Device}]", nameof(WriteCharacteristic), characteristic.Peripheral.ToLogObject());
				}

				callbacks.GetCallbacks<CharacteristicWroteCallback>(characteristic.Peripheral)
					.ForEach(s => s(this, characteristic, new BleResponse<BleCharacteristicWriteType>
					{
						IsSuccess = false,
						Data = writeType
					}));
			}

			return false;
		}

		/// <summary>
		/// Any status other than RadioOn, RadioOff or Unknown becomes Unavailable.
		/// </summary>
		private static BleState StateFromNativeState(WclBleManagerStatus status)
		{
			switch (status)
			{
				case WclBleManagerStatus.RadioOn:
					return BleState.On;
				case WclBleManagerStatus.Unknown:
					return BleState.Unknown;
				case WclBleManagerStatus.RadioOff:
					return BleState.Off;
				default:
					return BleState.Unavailable;
			}
		}

		/// <summary>
		/// Creates the record on first sight and afterwards only overwrites the name with a
		/// non-empty one. LastSeen is stamped only for connectable packets. A record created from a
		/// non-connectable packet therefore keeps a zero LastSeen and passes IsKnownPeripheral only
		/// while the clock reads under five seconds.
		/// </summary>
		private BlePeripheralInfo AddOrUpdatePeripheral(string address, string name, WclBleAdvertisementType packetType)
		{
			var currentTime = Clock.Now;
			
			if (pCache.ContainsKey(address))
			{
				if (!string.IsNullOrEmpty(name))
				{
					pCache[address].PeripheralInfo.SetName(name);
				}
			}
			else
			{
				pCache[address] = new PeripheralAdvertising {PeripheralInfo = new WinBlePeripheralInfo(address, name)};
			}

			if (packetType == WclBleAdvertisementType.ConnectableDirected || packetType == WclBleAdvertisementType.ConnectableUndirected)
			{
				pCache[address].LastSeen = currentTime;
			}

			return pCache[address].PeripheralInfo;
		}

		private void CleanGattClient(WclBleGattThread client)
		{
			client.GattConnected -= GattConnected;
			client.GattDisconnected -= GattDisconnected;
			client.GattServicesDiscovered -= GattServicesDiscovered;
			client.GattCharacteristicsDiscovered -= GattCharacteristicsDiscovered;
			client.GattCharacteristicRead -= GattCharacteristicRead;
			client.GattCharacteristicChanged -= GattCharacteristicChanged;
			client.GattCharacteristicWrote -= GattCharacteristicWrote;
			client.GattCharacteristicSubscribed -= GattCharacteristicSubscribed;
		}

		private void CleanUpPeripheral(BlePeripheralInfo peripheral)
		{
			callbacks.Clear(peripheral);
		}

		/// <summary>
		/// Callbacks are read before Connect because the failure path clears them through
		/// CleanUpPeripheral. Result 327728 fires them at once with success. Any other success code
		/// leaves them for GattConnected, and a failure code stops the thread and reports the
		/// error.
		/// </summary>
		private void ConnectInternal(WclBleGattThread gattClient)
		{
			var peripheral = gattClient.Peripheral;
			var peripheralConnectedCallbacks = callbacks.GetCallbacks<PeripheralConnectedCallback>(peripheral);
			var connectResult = gattClient.Connect();
			if (connectResult == 327728)
			{
				peripheralConnectedCallbacks
					.ForEach(c => c(this, peripheral, new BleResponse {IsSuccess = true}));
			}
			else if (!WclBleErrors.IsSuccessCode(connectResult))
			{
				var error = new BleHwInterfaceError(connectResult, "WclBleGattClientErrorDomain", connectResult.Error2String());
				CleanUpPeripheral(peripheral);
				gattClient.Stop();

				peripheralConnectedCallbacks
					.ForEach(c => c(this, peripheral, new BleResponse {IsSuccess = false, Error = error}));
			}
		}

		/// <summary>
		/// Notifications go out on the read event, and only while a GATT thread still exists for
		/// the peripheral.
		/// </summary>
		private void GattCharacteristicChanged(WclBleGattThread gattClient, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
		{
			if (wclMainThread.GetGattThread(characteristic.Peripheral) != null)
			{
				SafeInvoke(characteristicReadEvent, this, characteristic, response);
			}
		}

		/// <summary>
		/// Removes and invokes the callbacks stored for this characteristic, then raises the read
		/// event, which notifications also use.
		/// </summary>
		private void GattCharacteristicRead(WclBleGattThread gattClient, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
		{
			callbacks.RemoveAndInvoke<CharacteristicReadCallback>(characteristic, a => a(this, characteristic, response));
			SafeInvoke(characteristicReadEvent, this, characteristic, response);
		}

		private void GattCharacteristicsDiscovered(WclBleGattThread gattClient, BleServiceInfo service, BleResponse<List<BleCharacteristicInfo>> response)
		{
			callbacks.RemoveAndInvoke<CharacteristicsDiscoveredCallback>(service, a => a(this, service, response));
		}

		private void GattCharacteristicSubscribed(WclBleGattThread gattClient, BleCharacteristicInfo characteristic, BleResponse response)
		{
			callbacks.RemoveAndInvoke<CharacteristicNotificationEnabledCallback>(characteristic, a => a(this, characteristic, response));
		}

		private void GattCharacteristicWrote(WclBleGattThread gattClient, BleCharacteristicInfo characteristic, BleResponse<BleCharacteristicWriteType> response)
		{
			callbacks.RemoveAndInvoke<CharacteristicWroteCallback>(characteristic, a => a(this, characteristic, response));
			SafeInvoke(characteristicWroteEvent, this, characteristic, response);
		}

		/// <summary>
		/// On failure, callbacks are fetched before CleanUpPeripheral clears them and the thread is
		/// stopped, so the caller still hears of the failure. On success they are removed and
		/// invoked.
		/// </summary>
		private void GattConnected(WclBleGattThread gattClient, BleResponse response)
		{
			var p = gattClient.Peripheral;
			if (!response.IsSuccess)
			{
				var peripheralConnectedCallbacks = callbacks.GetCallbacks<PeripheralConnectedCallback>(p);
				CleanUpPeripheral(p);
				gattClient.Stop();

				peripheralConnectedCallbacks
					.ForEach(c => c(this, p, response));
			}
			else
			{
				Log.Info("Device connected {Device}", p);
				callbacks.RemoveAndInvoke<PeripheralConnectedCallback>(p, c => c(this, p, response));
			}
		}

		/// <summary>
		/// Fetches callbacks before clearing all of the peripheral's callbacks, then raises the
		/// event before invoking them. This also completes a disconnect started by
		/// DoDisconnectPeripheral.
		/// </summary>
		private void GattDisconnected(WclBleGattThread gattClient, BleResponse response)
		{
			var p = gattClient.Peripheral;
			var peripheralDisconnectedCallbacks = callbacks.GetCallbacks<PeripheralDisconnectedCallback>(p);
			Log.Info("Device disconnected {Device} - {BleResponse}", p, response);
			CleanUpPeripheral(p);

			SafeInvoke(peripheralDisconnectedEvent, this, p, response);
			peripheralDisconnectedCallbacks?.ForEach(c => c(this, p, response));
		}

		private void GattServicesDiscovered(WclBleGattThread gattClient, BleResponse<List<BleServiceInfo>> response)
		{
			var p = gattClient.Peripheral;
			callbacks.RemoveAndInvoke<ServicesDiscoveredCallback>(p, a => a(this, p, response));
		}

		/// <summary>
		/// Once the busy GATT thread stops, its peripheral's advertisements are no longer skipped,
		/// so a waiting scan-connect can go ahead.
		/// </summary>
		private void GattThreadStopped(WclBleMainThread sender, WclBleGattThread gattThread)
		{
			if (pendingConnectionRequests.Contains(gattThread.Peripheral))
			{
				pendingConnectionRequests.Remove(gattThread.Peripheral);
			}
		}

		/// <summary>
		/// Known means advertised connectably within the last five seconds, which lets
		/// DoConnectPeripheral skip scanning.
		/// </summary>
		private bool IsKnownPeripheral(BlePeripheralInfo peripheral)
		{
			return pCache.ContainsKey(peripheral.Address) && pCache[peripheral.Address].IsValid(Clock.Now);
		}

		private void ManagerStatusChanged(WclBleMainThread sender, WclBleManagerStatus status)
		{
			if (Debug)
			{
				Log.Debug("Manager state changed {Status}", status);
			}

			BleState = StateFromNativeState(status);
		}
        
		/// <summary>
		/// Hooks all GATT handlers before Start so no event from the new thread is lost;
		/// CleanGattClient undoes them.
		/// </summary>
		private WclBleGattThread SetUpGattClient(BlePeripheralInfo peripheral)
		{
			var gattClient = wclMainThread.CreateGattThread(peripheral);

			gattClient.GattConnected += GattConnected;
			gattClient.GattDisconnected += GattDisconnected;
			gattClient.GattServicesDiscovered += GattServicesDiscovered;
			gattClient.GattCharacteristicsDiscovered += GattCharacteristicsDiscovered;
			gattClient.GattCharacteristicSubscribed += GattCharacteristicSubscribed;
			gattClient.GattCharacteristicRead += GattCharacteristicRead;
			gattClient.GattCharacteristicWrote += GattCharacteristicWrote;
			gattClient.GattCharacteristicChanged += GattCharacteristicChanged;

			gattClient.Start();
			return gattClient;
		}

		private void StartScanConnect(BlePeripheralInfo peripheral)
		{
			scanConnect.Add(peripheral);
			wclMainThread.StartWatcher();
		}

		/// <summary>
		/// Discovery scans and scan-connects share the watcher, so it stops only when neither needs
		/// it.
		/// </summary>
		private void StopWatcherIfNeeded()
		{
			if (peripheralDiscoveredCallback == null && scanConnect.Count == 0)
			{
				wclMainThread.StopWatcher();
			}
		}

		/// <summary>
		/// Formats the numeric address as uppercase hex padded to 12 digits (for example, 255
		/// becomes 0000000000FF) to match the cache keys. Pending peripherals are skipped. A
		/// peripheral waiting in scan-connect is connected now on a new GATT thread. Any other
		/// peripheral is reported to an active discovery callback.
		/// </summary>
		private void WatcherScanInfoReceived(WclBleMainThread sender,
			long address,
			string name,
			int rssi,
			WclBleAdvertisementType packetType,
			Guid? service)
		{
			var addressStr = address.ToString("X12");
			var p = AddOrUpdatePeripheral(addressStr, name, packetType);

			if (pendingConnectionRequests.Contains(p))
			{
				return;
			}

			if (scanConnect.Contains(p))
			{
				scanConnect.Remove(p);
				StopWatcherIfNeeded();

				var client = SetUpGattClient(p);
				ConnectInternal(client);
			}
			else
			{
				if (peripheralDiscoveredCallback != null)
				{
					var services = service != null
						? new List<Guid>() {service.Value}
						: null;
					// Marked connectable for directed or undirected connectable packets.
					// Manufacturer and service data come from the caches, so they reflect whatever
					// advertisement events have arrived so far for this address.
					var scanRecord = new BleAdvertisementInfo(p, rssi, (packetType == WclBleAdvertisementType.ConnectableUndirected || packetType == WclBleAdvertisementType.ConnectableDirected ),
						services, TryGetManufactureData(addressStr), TryGetServiceData(addressStr));
					SafeInvoke(peripheralDiscoveredCallback, this, scanRecord);
				}
			}
		}

		private void OnAdvertisementManufactureDataReceived(WclBleMainThread sender, long address, long timestamp, sbyte rssi, byte[] manufacturerData)
		{
			var addressStr = address.ToString("X12");
			AddOrUpdateManufactureData(addressStr, manufacturerData);
		}

		private void OnAdvertisementServiceDataReceived(WclBleMainThread sender, long address, long timestamp, sbyte rssi, byte[] serviceData)
		{
			var addressStr = address.ToString("X12");
			AddOrUpdateServiceData(addressStr, serviceData);
		}
		
		/// <summary>
		/// Ignores a null or empty address or null data; otherwise the latest bytes replace any
		/// earlier ones.
		/// </summary>
		private void AddOrUpdateManufactureData(string address, byte[] data)
		{
			if (string.IsNullOrEmpty(address) || data == null)
			{
				return;
			}

			mCache[address] = data;
		}

		private byte[] TryGetManufactureData(string address)
		{
			return mCache.GetValueOrDefault(address);
		}

		/// <summary>
		/// Raw service data that BleServiceDataParser cannot split into a service id and payload is
		/// dropped.
		/// </summary>
		private void AddOrUpdateServiceData(string address, byte[] rawData)
		{
			if (BleServiceDataParser.TryParseWinServiceData(rawData, out var service, out var data))
			{
				sdCache.AddOrUpdate(address, service, data);
			}
		}

		private IReadOnlyDictionary<Guid, byte[]> TryGetServiceData(string address)
		{
			return sdCache.TryGet(address);
		}

		/// <summary>
		/// Lets AddOrUpdatePeripheral rename a cached peripheral when a later advertisement carries
		/// a name.
		/// </summary>
		private class WinBlePeripheralInfo : BlePeripheralInfo
		{
			public WinBlePeripheralInfo(string address, string name)
				: base(address, name)
			{
			}

			public void SetName(string name)
			{
				Name = name;
			}
		}
	}
}
