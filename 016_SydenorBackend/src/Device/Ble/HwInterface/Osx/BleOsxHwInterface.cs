/*
 * Connects a native macOS Bluetooth LE plugin to the app's IBleHwInterface through one Unity
 * component kept in a static field on a persistent GameObject. Each request (connect, discover,
 * read, write, subscribe) stores a callback keyed by the peripheral, service or characteristic
 * info and then calls the matching native entry point. Replies arrive later as strings that the
 * native side sends through the registered send-message callback into OnBluetoothMessage. That
 * handler parses each string into typed info objects, removes and invokes the pending callback for
 * that key, and raises the broadcast events for state, disconnects, reads and writes. Peripherals
 * are cached by address so repeated reports resolve to one instance. GetInterface must run first
 * to create the component and initialize the native stack; Dispose, or destroying the GameObject,
 * releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Scan;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using UnityEngine;

namespace Sydenor.Backend.Device.Ble.HwInterface.Osx
{
	/// <summary>
	/// Request methods call CheckDisposed first, so they throw ObjectDisposedException once Dispose
	/// has run; OnBluetoothMessage has no such check and keeps processing any message it receives.
	/// </summary>
	public class BleOsxHwInterface : MonoBehaviour, IBleHwInterface
	{
		/// <summary>
		/// Library name shared by every DllImport below, so changing it retargets all native entry
		/// points at once.
		/// </summary>
		private const string DllImportName = "OSXBLEPlugin";

		private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

		/// <summary>
		/// The instance GetInterface hands out; the native message lambda reads it to deliver
		/// messages, and CleanUpResources nulls it so the next GetInterface builds a fresh
		/// receiver.
		/// </summary>
		private static BleOsxHwInterface unityOsxBridge;
		/// <summary>
		/// Broadcast events are held in WeakEvent wrappers, and Dispose removes all of their
		/// handlers.
		/// </summary>
		protected WeakEvent<BluetoothStateChangedCallback> bluetoothStateChanged;
		protected WeakEvent<HwInterfaceErrorCallback> hwInterfaceError;
		protected WeakEvent<PeripheralDisconnectedCallback> peripheralDisconnectedEvent;
		protected WeakEvent<CharacteristicReadCallback> characteristicReadEvent;
		protected WeakEvent<CharacteristicWroteCallback> characteristicWroteEvent;
		/// <summary>
		/// Scan results go to one plain delegate rather than an event: each
		/// ScanForPeripheralsWithServices call replaces it, and StopScan and Dispose clear it.
		/// </summary>
		protected PeripheralDiscoveredCallback peripheralDiscoveredCallback;

		/// <summary>
		/// Pending one-shot request callbacks, keyed by the info object each request targets; the
		/// Process handlers look them up with info freshly parsed from the reply, not with the
		/// object the caller passed in.
		/// </summary>
		private readonly BleCallbackCollection callbacks = new BleCallbackCollection();
		/// <summary>
		/// Address-keyed peripheral cache filled only by AddOrUpdatePeripheral, so replies about
		/// the same device resolve to one instance.
		/// </summary>
		private readonly Dictionary<string, BleOsxPeripheralInfo> pCache = new Dictionary<string, BleOsxPeripheralInfo>();

		/// <summary>
		/// Stored by ReleaseInterface and run when the native side reports
		/// HwInterfaceDeInitialized.
		/// </summary>
		private Action deInitializedAction;
		private BleState nativeState = BleState.Unknown;

		public event BluetoothStateChangedCallback BluetoothStateChangedEvent
		{
			add => bluetoothStateChanged += value;
			remove => bluetoothStateChanged -= value;
		}

		public event HwInterfaceErrorCallback HwInterfaceErrorEvent
		{
			add => hwInterfaceError += value;
			remove => hwInterfaceError -= value;
		}

		public event PeripheralDisconnectedCallback PeripheralDisconnectedEvent
		{
			add => peripheralDisconnectedEvent += value;
			remove => peripheralDisconnectedEvent -= value;
		}

		public event CharacteristicReadCallback CharacteristicReadEvent
		{
			add => characteristicReadEvent += value;
			remove => characteristicReadEvent -= value;
		}

		public event CharacteristicWroteCallback CharacteristicWroteEvent
		{
			add => characteristicWroteEvent += value;
			remove => characteristicWroteEvent -= value;
		}

		public BleState BleState
		{
			get => nativeState;
			// Subscribers are notified only on a real change: Unknown to On raises the event once,
			// and a repeated On message raises nothing.
			private set
			{
				if (nativeState != value)
				{
					nativeState = value;
					if (Debug)
					{
						Log.Debug("BLE state changed: {State}", value);
					}

					SafeInvoke(bluetoothStateChanged, this, nativeState);
				}
			}
		}

		public bool IsDisposed { get; private set; }

		[DllImport(DllImportName, EntryPoint = "ConnectUnitySendMessageCallback")]
		private static extern void ConnectUnitySendMessageCallback(
			[MarshalAs(UnmanagedType.FunctionPtr)] UnitySendMessageCallbackDelegate callbackMethod);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEConnectToPeripheral")]
		private static extern void OSXBluetoothLEConnectToPeripheral(string identifier);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEDisconnectAll")]
		private static extern void OSXBluetoothLEDisconnectAll();

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEDisconnectPeripheral")]
		private static extern void OSXBluetoothLEDisconnectPeripheral(string identifier);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEDiscoverCharacteristics")]
		private static extern void OSXBluetoothLEDiscoverCharacteristics(string identifier, string serviceId);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEDiscoverServices")]
		private static extern void OSXBluetoothLEDiscoverServices(string identifier);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEInitialize")]
		private static extern void OSXBluetoothLEInitialize();

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEReadCharacteristic")]
		private static extern void OSXBluetoothLEReadCharacteristic(string identifier, string serviceId,
			string characteristicId);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLERelease")]
		private static extern void OSXBluetoothLERelease();

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEReleasePeripheral")]
		private static extern void OSXBluetoothLEReleasePeripheral(string identifier);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLERetrievePeripheral")]
		private static extern IntPtr OSXBluetoothLERetrievePeripheral(string identifier);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEScanForPeripheralsWithServices")]
		private static extern void OSXBluetoothLEScanForPeripheralsWithServices(string serviceUuidsString,
			bool allowDuplicates);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEStopScan")]
		private static extern void OSXBluetoothLEStopScan();

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLESubscribeCharacteristic")]
		private static extern void OSXBluetoothLESubscribeCharacteristic(string identifier, string serviceId,
			string characteristicId);

		[DllImport(DllImportName, EntryPoint = "OSXBluetoothLEWriteCharacteristic")]
		private static extern void OSXBluetoothLEWriteCharacteristic(string identifier, string serviceId,
			string characteristicId, byte[] data, int length, bool withResponse);

		/// <summary>
		/// Debug output needs both the logger's debug level and the DebugBleHwInterface setting
		/// turned on.
		/// </summary>
		private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleHwInterface;

		public static BleOsxHwInterface GetInterface()
		{
			// Unity's overloaded bool conversion treats a destroyed component like null, so a
			// bridge whose GameObject was destroyed is rebuilt here.
			if (!unityOsxBridge)
			{
				// An existing receiver object with this name is reused before a new one is
				// created.
				var objectName = GameObject.Find("BluetoothLEReceiver");
				if (objectName == null)
				{
					objectName = new GameObject("BluetoothLEReceiver");
				}

				if (objectName != null)
				{
					unityOsxBridge = objectName.AddComponent<BleOsxHwInterface>();
				}

				// Keeps the receiver across scene loads so native replies still have an object to
				// reach.
				DontDestroyOnLoad(objectName);

				// The native side passes three string pointers: the first is ignored, the second
				// names a method on the receiver and the third is that method's single string
				// argument, delivered with SendMessage. Messages are dropped while the bridge is
				// null or its object is inactive in the hierarchy.
				ConnectUnitySendMessageCallback((nameptr, commandNamePtr, commandDataPtr) =>
				{
					var commandName = Marshal.PtrToStringAuto(commandNamePtr);
					var commandData = Marshal.PtrToStringAuto(commandDataPtr);

					if (unityOsxBridge != null && unityOsxBridge.gameObject.activeInHierarchy)
					{
						unityOsxBridge.gameObject.SendMessage(commandName, commandData);
					}
				});

				// The message callback is registered before initialization, so anything the native
				// side sends while initializing already has a route.
				OSXBluetoothLEInitialize();
			}

			return unityOsxBridge;
		}

		/// <summary>
		/// Completed by ProcessPeripheralConnectedMessage when the native reply arrives; a pending
		/// duplicate request is only logged, and the new request is still sent.
		/// </summary>
		public void ConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<PeripheralConnectedCallback>(peripheral) && Debug)
			{
				Log.Debug("There is already running connect request for peripheral - [{Device}]",
					DeviceLogFormatter.ToLogObject(peripheral));
			}

			Log.Info("Connecting to device {Device}", peripheral);
			callbacks.Add(peripheral, callback);

			// Native calls take the peripheral's address string, which here is the Guid identifier
			// produced by BleOsxPeripheralInfo.
			OSXBluetoothLEConnectToPeripheral(peripheral.Address);
		}

		public void DisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<PeripheralDisconnectedCallback>(peripheral) && Debug)
			{
				Log.Debug("There is already running disconnect request for peripheral - [{Device}]", peripheral);
			}

			// The peripheral's pending callbacks are cleared before the disconnect callback is
			// added, so the disconnect reply handler finds that callback among the peripheral's
			// entries.
			callbacks.Clear(peripheral);
			callbacks.Add(peripheral, callback);

			OSXBluetoothLEDisconnectPeripheral(peripheral.Address);
		}

		public void DiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<CharacteristicsDiscoveredCallback>(service) && Debug)
			{
				Log.Debug("There is already running discover characteristics request for service - [{Device}]",
					DeviceLogFormatter.ToLogObject(service));
			}

			callbacks.Add(service, callback);

			// Service ids go through OsxString, the same conversion used for scan filters and
			// characteristic ids.
			OSXBluetoothLEDiscoverCharacteristics(service.Peripheral.Address, service.Id.OsxString());
		}

		public void DiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<ServicesDiscoveredCallback>(peripheral) && Debug)
			{
				Log.Debug("There is already running discover services request for peripheral - [{Device}]",
					DeviceLogFormatter.ToLogObject(peripheral));
			}

			callbacks.Add(peripheral, callback);

			OSXBluetoothLEDiscoverServices(peripheral.Address);
		}

		public void Dispose()
		{
			// ReSharper disable once BaseObjectEqualsIsObjectEqualsInspection
			// ReSharper disable AssignNullToNotNullAttribute

			if (IsDisposed)
			{
				return;
			}

			// The state drops to Unknown before the handlers are removed, so subscribers still see
			// this last change when the state was anything other than Unknown.
			BleState = BleState.Unknown;
			bluetoothStateChanged?.RemoveAllHandlers();
			hwInterfaceError?.RemoveAllHandlers();
			peripheralDisconnectedEvent?.RemoveAllHandlers();
			characteristicReadEvent?.RemoveAllHandlers();
			characteristicWroteEvent?.RemoveAllHandlers();
			peripheralDiscoveredCallback = null;
			deInitializedAction = null;

			// CleanUpResources destroys the receiver; Unity defers Destroy past the current frame,
			// so the resulting OnDestroy calls Dispose after IsDisposed is set and returns at
			// once.
			callbacks?.ClearAll();
			CleanUpResources();

			// Releases the native stack with a null action, so nothing extra runs when it reports
			// HwInterfaceDeInitialized.
			ReleaseInterface(null);

			IsDisposed = true;
		}

		/// <summary>
		/// Asks the native side synchronously; a null or empty address throws
		/// ArgumentNullException, an empty reply yields null, and the parsed result is not stored
		/// in pCache.
		/// </summary>
		public BlePeripheralInfo GetPeripheral(string address)
		{
			CheckDisposed();

			if (string.IsNullOrEmpty(address)) throw new ArgumentNullException(nameof(address));

			var peripheralPtr = OSXBluetoothLERetrievePeripheral(address);
			var responsePayload = Marshal.PtrToStringAuto(peripheralPtr);

			return string.IsNullOrEmpty(responsePayload)
				? null
				: BleOsxPeripheralInfo.ParseFromString(responsePayload);
		}

		/// <summary>
		/// Has no direct caller in this class; it is reached by SendMessage dispatch by method
		/// name. Null input is ignored, and an unhandled message type throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		[UsedImplicitly]
		public void OnBluetoothMessage(string messageString)
		{
			if (messageString == null)
			{
				return;
			}

			var message = BleBaseMessage.ParseStringMessage(messageString);

			switch (message.Type)
			{
				case BleMessageType.Log:
					if (Debug && message.Content.Count > 0)
					{
						Log.Debug(message.Content.First());
					}

					break;

				// Lifecycle callbacks
				case BleMessageType.ManagerStateUpdated:
					// Unrecognized state strings become Unknown through AdapterStateFromString.
					BleState = AdapterStateFromString(message.Content.First());
					break;

				// Content layout: [0] peripheral info, [1] RSSI, [2] connectable flag, [3] onward
				// advertisement entries; missing trailing fields leave RSSI 0, not connectable and
				// no advertisement data.
				case BleMessageType.PeripheralDiscovered:
					if (message.Content.Count > 0)
					{
						var rssi = 0;
						var isConnectable = false;
						List<Guid> services = null;
						byte[] manufacturerData = null;
						var serviceData = new Dictionary<Guid, byte[]>();

						// Goes through the cache so the advertisement refers to the same
						// peripheral instance that later connect and discovery replies resolve to.
						var peripheral = AddOrUpdatePeripheral(BleOsxPeripheralInfo.ParseFromString(message.Content[0]));
						if (message.Content.Count > 1)
						{
							// On a parse failure TryParse sets rssi to 0, so bad text reads as 0
							// rather than throwing.
							int.TryParse(message.Content[1], out rssi);
						}

						if (message.Content.Count > 2)
						{
							int.TryParse(message.Content[2], out var connectable);
							// Only the value 1 counts as connectable; "0", "2" or unparsable text
							// give false.
							isConnectable = (connectable == 1);
						}

						if (message.Content.Count > 3)
						{
							foreach (var advData in message.Content.Skip(3))
							{
								// The split stops at the first '-' because Guid payloads contain
								// dashes: "AdvServiceUUIDs-11111111-2222-3333-4444-555555555555"
								// yields the type and the whole Guid. An entry with no '-' or an
								// empty payload has one part and is skipped.
								var advDataParts = advData.Split(new[] {'-'}, 2, StringSplitOptions.RemoveEmptyEntries);

								if (advDataParts.Length > 1)
								{
									var advType = advDataParts[0];
									switch (advType)
									{
										case "AdvServiceUUIDs":
											services = new List<Guid>();
											// Payload is a '|'-separated list of hyphenated
											// "D"-format Guids; unparsable items are skipped, and
											// a later AdvServiceUUIDs entry replaces the list
											// instead of adding to it.
											var serviceParts = advDataParts[1].Split('|');
											for (int i = 0; i < serviceParts.Length; i++)
											{
												if (Guid.TryParseExact(serviceParts[i], "D", out var serviceGuid))
												{
													services.Add(serviceGuid);
												}
											}

											break;

										case "AdvManufactureSpecificData":
											manufacturerData = Convert.FromBase64String(advDataParts[1]);
											break;

										case "AdvServiceData":
											// The same serviceData dictionary is passed for every
											// AdvServiceData entry in the message.
											BleServiceDataParser.TryParseOsxServiceDataEntry(advDataParts[1], serviceData);
											break;
									}
								}
							}
						}

						// Empty service data is passed as null, so consumers see null rather than
						// an empty dictionary.
						var advInfo = new BleAdvertisementInfo(peripheral, rssi, isConnectable,
							services,
							manufacturerData,
							serviceData.Count > 0 ? serviceData : null);
						SafeInvoke(peripheralDiscoveredCallback, this, advInfo);
					}

					break;

				// Remote device interaction callbacks
				case BleMessageType.PeripheralConnected:
					ProcessPeripheralConnectedMessage(message);
					break;
				case BleMessageType.PeripheralDisconnected:
					ProcessPeripheralDisconnectedMessage(message);
					break;
				case BleMessageType.ServicesDiscovered:
					ProcessDiscoveredServicesMessage(message);
					break;
				case BleMessageType.CharacteristicsDiscovered:
					ProcessDiscoveredCharacteristicsMessage(message);
					break;

				// Notification/Read/Wrote

				case BleMessageType.CharacteristicUpdated:
					ProcessCharacteristicUpdatedMessage(message);
					break;
				case BleMessageType.CharacteristicWrote:
					ProcessCharacteristicWroteMessage(message);
					break;
				case BleMessageType.CharacteristicNotificationEnabled:
					ProcessNotificationEnabledMessage(message);
					break;

				// Native stack events
				case BleMessageType.HwInterfaceDeInitialized:
					// The stored release action runs first, then the receiver object is destroyed
					// and the static instance cleared.
					deInitializedAction?.Invoke();
					CleanUpResources();
					break;
				case BleMessageType.HwInterfaceError:
					if (message.Content.Count > 0)
					{
						// Native error reports are only logged here as warnings.
						var error = BleHwInterfaceError.ParseFromString(message.Content.First());
						Log.Warn(error.ToString());
					}

					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(message.Type), message.Type,
						"Unsupported message type");
			}
		}

		/// <summary>
		/// Completed by ProcessCharacteristicUpdatedMessage, which also raises
		/// CharacteristicReadEvent for the same reply.
		/// </summary>
		public void ReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<CharacteristicReadCallback>(characteristic) && Debug)
			{
				Log.Debug(
					"There is already running request to read characteristics value for characteristics - [{Device}]",
					characteristic);
			}

			callbacks.Add(characteristic, callback);

			OSXBluetoothLEReadCharacteristic(characteristic.Peripheral.Address, characteristic.Service.Id.OsxString(),
				characteristic.Id.OsxString());
		}

		/// <summary>
		/// Pending callbacks for the peripheral are cleared before the native side is told to
		/// release it.
		/// </summary>
		public void ReleasePeripheral(BlePeripheralInfo peripheral)
		{
			CheckDisposed();

			callbacks.Clear(peripheral);
			OSXBluetoothLEReleasePeripheral(peripheral.Address);
		}

		public void ScanForPeripheralsWithServices(List<Guid> services, PeripheralDiscoveredCallback callback)
		{
			CheckDisposed();

			// A null callback throws before the assignment, so the previous scan callback stays in
			// place and no scan starts.
			peripheralDiscoveredCallback = callback ??
			                               throw new ArgumentNullException(nameof(callback),
				                               "PeripheralDiscovered callback can not be null");

			string serviceUuidsString = null;

			// A null or empty list sends a null filter string; two services become "a|b" with each
			// Guid passed through OsxString.
			if (services != null && services.Count > 0)
			{
				serviceUuidsString = string.Join("|", services.Select(s => s.OsxString()));
			}

			OSXBluetoothLEScanForPeripheralsWithServices(serviceUuidsString, true);
		}

		public void StopScan()
		{
			CheckDisposed();

			// Native scanning stops before the callback is cleared.
			OSXBluetoothLEStopScan();
			peripheralDiscoveredCallback = null;
		}

		public void SubscribeCharacteristic(BleCharacteristicInfo characteristic,
			CharacteristicNotificationEnabledCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<CharacteristicNotificationEnabledCallback>(characteristic) && Debug)
			{
				Log.Debug(
					"There is already running request to subscribe for notification/indication for characteristics [{Device}]",
					DeviceLogFormatter.ToLogObject(characteristic));
			}

			callbacks.Add(characteristic, callback);

			OSXBluetoothLESubscribeCharacteristic(characteristic.Peripheral.Address,
				characteristic.Service.Id.OsxString(),
				characteristic.Id.OsxString());
		}

		/// <summary>
		/// Allows at most one pending write per characteristic: while one is pending, this returns
		/// false and sends nothing, until ProcessCharacteristicWroteMessage removes the entry.
		/// Empty or null data throws only after that check passes.
		/// </summary>
		public bool WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data,
			BleCharacteristicWriteType writeType,
			CharacteristicWroteCallback callback)
		{
			CheckDisposed();

			if (callbacks.CallbackExists<CharacteristicWroteCallback>(characteristic))
			{
				if (Debug)
				{
					Log.Debug(
						"There is already running request to write characteristics - [{Device}]. This write request is refused",
						DeviceLogFormatter.ToLogObject(characteristic));
				}

				return false;
			}

			if (data == null || data.Length == 0)
			{
				throw new ArgumentException("Data can not be empty", nameof(data));
			}

			callbacks.Add(characteristic, callback);

			// Every write type except WriteWithoutResponse asks for a response.
			var responseRequired = writeType == BleCharacteristicWriteType.WriteWithoutResponse ? false : true;

			OSXBluetoothLEWriteCharacteristic(characteristic.Peripheral.Address, characteristic.Service.Id.OsxString(),
				characteristic.Id.OsxString(), data, data.Length, responseRequired);

			return true;
		}

		/// <summary>
		/// Maps the native manager state names onto BleState; any other text gives Unknown.
		/// </summary>
		private static BleState AdapterStateFromString(string messagePayload)
		{
			switch (messagePayload)
			{
				case "BLEStateNotSupported":
					return BleState.Unavailable;
				case "BLEStateResetting":
					return BleState.Reseting;
				case "BLEStateUnauthorized":
					return BleState.Unauthorize;
				case "BLEStatePowerOff":
					return BleState.Off;
				case "BLEStatePowerOn":
					return BleState.On;
				default:
					return BleState.Unknown;
			}
		}

		/// <summary>
		/// Static, so it finds the receiver by object name rather than through the instance, and
		/// clears the static field so GetInterface rebuilds the bridge.
		/// </summary>
		private static void CleanUpResources()
		{
			var objectName = GameObject.Find("BluetoothLEReceiver");

			if (objectName != null)
			{
				Destroy(objectName);
			}

			unityOsxBridge = null;
		}

		private static BleResponse CreateBleResponse(BleBaseMessage message)
		{
			// Content[1] carries the status, and only the exact text "BleMessageStatusSuccess"
			// counts as success; callers check that Count is above 1 before calling.
			var isSuccess = message.Content[1];
			var response = new BleResponse {IsSuccess = isSuccess == "BleMessageStatusSuccess"};
			ReadBleResponseErrorIfAny(response, message);

			return response;
		}

		private static BleResponse<T> CreateBleResponse<T>(BleBaseMessage message)
		{
			var isSuccess = message.Content[1];
			var response = new BleResponse<T> {IsSuccess = isSuccess == "BleMessageStatusSuccess"};
			ReadBleResponseErrorIfAny(response, message);
			return response;
		}

		private static void ReadBleResponseErrorIfAny(BleResponse bleResponse, BleBaseMessage message)
		{
			// Error details are read from Content[2] only for failed responses that include that
			// element.
			if (!bleResponse.IsSuccess && message.Content.Count > 2)
			{
				bleResponse.Error = BleHwInterfaceError.ParseFromString(message.Content[2]);
			}
		}

		private static void ReleaseInterface(Action action)
		{
			if (unityOsxBridge != null)
			{
				// The action is stored on the current bridge, if one exists, and run later by the
				// HwInterfaceDeInitialized branch of OnBluetoothMessage.
				unityOsxBridge.deInitializedAction = action;
			}

			OSXBluetoothLERelease();
		}

		private void CheckDisposed()
		{
			if (IsDisposed) throw new ObjectDisposedException(nameof(BleOsxHwInterface));
		}

		private void CleanUpPeripheral(BlePeripheralInfo peripheral)
		{
			callbacks.Clear(peripheral);
		}

		private void OnDestroy()
		{
			Log.Info("Quitting ble native stack unity binder object");
			// Runs when Unity destroys the receiver object; when Dispose started that destruction,
			// the IsDisposed check makes this call return immediately.
			Dispose();
		}

		private void ProcessCharacteristicUpdatedMessage(BleBaseMessage message)
		{
			// Content[0] - characteristic info
			// Content[1] - status success|error
			// content[2] - base64 encoded data if status == success

			if (message.Content.Count > 1)
			{
				var characteristic =
					BleOsxCharacteristicInfo.ParseFromString(message.Content[0]);

				var response = CreateBleResponse<byte[]>(message);

				// A failed status or a missing third element leaves Data unset.
				if (response.IsSuccess && message.Content.Count > 2)
				{
					response.Data = Convert.FromBase64String(message.Content[2]);
				}

				// The pending read callback is removed and invoked once, then the event fires for
				// all subscribers, so an update that has no pending read still reaches event
				// listeners.
				callbacks.RemoveAndInvoke<CharacteristicReadCallback>(characteristic,
					a => { a.Invoke(this, characteristic, response); });

				SafeInvoke(characteristicReadEvent, this, characteristic, response);
			}
		}

		private void ProcessCharacteristicWroteMessage(BleBaseMessage message)
		{
			// Content[0] - characteristic info
			// Content[1] - status success|error
			// Content[2] - BleCharacteristicWriteType (if status == Success) - forwarded that we've received BLE response
			// Content[3] - BleCharacteristicWriteType (if status == Error) - forwarded that we haven't received BLE response

			if (message.Content.Count > 1)
			{
				var characteristic = BleOsxCharacteristicInfo.ParseFromString(message.Content[0]);
				var response = CreateBleResponse<BleCharacteristicWriteType>(message);

				if (response.IsSuccess)
				{
					// On success the write type comes from Content[2], on failure from Content[3];
					// a missing element or non-integer text leaves Data unset.
					if (message.Content.Count > 2 && int.TryParse(message.Content[2], out var forwardedValue))
					{
						response.Data = (BleCharacteristicWriteType) forwardedValue;
					}
				}
				else
				{
					if (message.Content.Count > 3 && int.TryParse(message.Content[3], out var forwardedValue))
					{
						response.Data = (BleCharacteristicWriteType) forwardedValue;
					}
				}

				// Removing the entry here is what lets WriteCharacteristic accept the next write
				// for this characteristic.
				callbacks.RemoveAndInvoke<CharacteristicWroteCallback>(characteristic,
					a => { a.Invoke(this, characteristic, response); });

				SafeInvoke(characteristicWroteEvent, this, characteristic, response);
			}
		}

		private void ProcessDiscoveredCharacteristicsMessage(BleBaseMessage message)
		{
			if (message.Content.Count > 1)
			{
				var service = BleOsxServiceInfo.ParseFromString(message.Content[0]);

				var response = CreateBleResponse<List<BleCharacteristicInfo>>(message);

				if (response.IsSuccess && message.Content.Count > 2)
				{
					var characteristics = new List<BleCharacteristicInfo>();

					foreach (var charaPayload in message.Content.Skip(2))
					{
						try
						{
							var characteristic =
								BleOsxCharacteristicInfo.ParseFromString(charaPayload);
							// Characteristics whose embedded service differs from the message's
							// service are turned into an ArgumentException, logged and dropped, as
							// are payloads that fail parsing with an ArgumentException; the
							// remaining ones are kept.
							if (characteristic.Service.Equals(service))
							{
								characteristics.Add(characteristic);
							}
							else
							{
								throw new ArgumentException(
									string.Format(
										"Inconsistent data for service ${0} - invalid characteristic info [{1}]", service,
										characteristic));
							}
						}
						catch (ArgumentException ex)
						{
							Log.Error(ex, ex.Message);
						}
					}

					response.Data = characteristics;
				}

				// The callback runs even on failure, with Data left unset.
				callbacks.RemoveAndInvoke<CharacteristicsDiscoveredCallback>(service,
					a => { a.Invoke(this, service, response); });
			}
		}

		private void ProcessDiscoveredServicesMessage(BleBaseMessage message)
		{
			if (message.Content.Count > 1)
			{
				// The peripheral comes from the cache, so Equals below compares each service's
				// freshly parsed peripheral against the cached instance.
				var peripheral = AddOrUpdatePeripheral(
					BleOsxPeripheralInfo.ParseFromString(message.Content[0]));

				var response = CreateBleResponse<List<BleServiceInfo>>(message);

				if (response.IsSuccess && message.Content.Count > 2)
				{
					var services = new List<BleServiceInfo>();

					foreach (var servicePayload in message.Content.Skip(2))
					{
						try
						{
							var service = BleOsxServiceInfo.ParseFromString(servicePayload);
							// Services belonging to a different peripheral are logged and skipped
							// in the same way as mismatched characteristics.
							if (service.Peripheral.Equals(peripheral))
							{
								services.Add(service);
							}
							else
							{
								throw new ArgumentException(
									string.Format(
										"Inconsistent data for peripheral ${0} - invalid service info [{1}]",
										peripheral,
										service));
							}
						}
						catch (ArgumentException ex)
						{
							Log.Error(ex, ex.Message);
						}
					}

					response.Data = services;
				}

				callbacks.RemoveAndInvoke<ServicesDiscoveredCallback>(peripheral,
					a => { a.Invoke(this, peripheral, response); });
			}
		}

		private void ProcessNotificationEnabledMessage(BleBaseMessage message)
		{
			if (message.Content.Count > 1)
			{
				var characteristic =
					BleOsxCharacteristicInfo.ParseFromString(message.Content[0]);

				// Subscription replies carry only a status and optional error, so the untyped
				// response is used.
				var response = CreateBleResponse(message);

				callbacks.RemoveAndInvoke<CharacteristicNotificationEnabledCallback>(characteristic,
					a => { a.Invoke(this, characteristic, response); });
			}
		}

		private void ProcessPeripheralConnectedMessage(BleBaseMessage message)
		{
			if (message.Content.Count > 1)
			{
				var peripheral = AddOrUpdatePeripheral(
					BleOsxPeripheralInfo.ParseFromString(message.Content[0]));
				var response = CreateBleResponse(message);
				Log.Info("Device connected {Device} - {BleResponse}", peripheral, response);
				// Connected peripherals are resolved through the cache, so the callback key
				// matches the cached instance.
				callbacks.RemoveAndInvoke<PeripheralConnectedCallback>(peripheral,
					a => { a.Invoke(this, peripheral, response); });
			}
		}

		private void ProcessPeripheralDisconnectedMessage(BleBaseMessage message)
		{
			if (message.Content.Count > 1)
			{
				var peripheral = AddOrUpdatePeripheral(
					BleOsxPeripheralInfo.ParseFromString(message.Content[0]));
				var response = CreateBleResponse(message);

				// Callbacks are read out before CleanUpPeripheral clears every pending entry for
				// the peripheral, so the disconnect callbacks can still run after cleanup; the
				// broadcast event fires before them.
				var userCallbacks = callbacks.GetCallbacks<PeripheralDisconnectedCallback>(peripheral);

				Log.Info("Device disconnected {Device} - {BleResponse}", peripheral, response);
				CleanUpPeripheral(peripheral);

				SafeInvoke(peripheralDisconnectedEvent, this, peripheral, response);

				userCallbacks?.ForEach(c => { c.Invoke(this, peripheral, response); });
			}
		}

		private BlePeripheralInfo AddOrUpdatePeripheral(BleOsxPeripheralInfo info)
		{
			// The first info seen for an address is kept; later reports only update the name, and
			// only when it is non-empty, so a nameless report does not erase a known name.
			if (!pCache.ContainsKey(info.Address))
			{
				pCache[info.Address] = info;
			}
			else if (!string.IsNullOrEmpty(info.Name))
			{
				// Only name may change - this is tied up to ObjectiveC implementation 
				// of manager caching. All other info should remain the same
				pCache[info.Address].SetName(info.Name);
			}

			return pCache[info.Address];
		}

		/// <summary>
		/// Each overload forwards to the matching SafeInvoke of its wrapper or delegate type, one
		/// per event signature.
		/// </summary>
		protected static void SafeInvoke(WeakEvent<BluetoothStateChangedCallback> callback, IBleHwInterface hwInterface,
			BleState bleState)
		{
			callback.SafeInvoke(hwInterface, bleState);
		}

		protected static void SafeInvoke(WeakEvent<HwInterfaceErrorCallback> callback, IBleHwInterface hwInterface,
			BleHwInterfaceError error)
		{
			callback.SafeInvoke(hwInterface, error);
		}

		protected static void SafeInvoke(WeakEvent<PeripheralDisconnectedCallback> callback, IBleHwInterface hwInterface,
			BlePeripheralInfo peripheral, BleResponse response)
		{
			callback.SafeInvoke(hwInterface, peripheral, response);
		}

		protected static void SafeInvoke(WeakEvent<CharacteristicReadCallback> callback, IBleHwInterface hwInterface,
			BleCharacteristicInfo characteristic,
			BleResponse<byte[]> response)
		{
			callback.SafeInvoke(hwInterface, characteristic, response);
		}

		protected static void SafeInvoke(WeakEvent<CharacteristicWroteCallback> callback, IBleHwInterface hwInterface,
			BleCharacteristicInfo characteristic,
			BleResponse<BleCharacteristicWriteType> response)
		{
			callback.SafeInvoke(hwInterface, characteristic, response);
		}

		protected static void SafeInvoke(PeripheralDiscoveredCallback callback, IBleHwInterface hwInterface,
			BleAdvertisementInfo advInfo)
		{
			callback.SafeInvoke(hwInterface, advInfo);
		}

		private class BleOsxPeripheralInfo : BlePeripheralInfo
		{
			/// <summary>
			/// Private constructor; instances come only from ParseFromString.
			/// </summary>
			private BleOsxPeripheralInfo(string address, string name) : base(address, name)
			{
			}

			public void SetName(string name)
			{
				Name = name;
			}

			// BLE OSX native code doens't provide full address info for peripheral
			// (which is essentially an immutable uuid string). This class represents
			// UnityObject facing address info which does carry both - full string id and address
			internal static BleOsxPeripheralInfo ParseFromString(string message)
			{
				// Null or empty input throws BlePeripheralInfoParseException wrapping an
				// ArgumentNullException.
				if (string.IsNullOrEmpty(message))
				{
					throw new BlePeripheralInfoParseException(
						$"Unable to parse {typeof(BlePeripheralInfo)} from null",
						new ArgumentNullException(nameof(message)));
				}

				string[] parts;

				try
				{
					// Splits at the first '|' into id and name: "id|Lamp|2" keeps "Lamp|2" as the
					// name, and "id" alone gives a null name.
					parts = message.Split(new[] {'|'}, 2, StringSplitOptions.RemoveEmptyEntries);
				}
				catch (Exception ex)
				{
					throw new BlePeripheralInfoParseException(
						$"Unable to parse {typeof(BlePeripheralInfo)} from '{message}', wrong message format",
						ex);
				}

				try
				{
					// ParseExact with "D" requires the hyphenated 32-digit form; the address is
					// rebuilt through OsxString, and any failure, including a missing first part,
					// is wrapped in BlePeripheralInfoParseException.
					var id = Guid.ParseExact(parts[0], "D");
					return new BleOsxPeripheralInfo(id.OsxString(), parts.Length > 1 ? parts[1] : null);
				}
				catch (Exception ex)
				{
					throw new BlePeripheralInfoParseException(
						$"Unable to parse {typeof(BlePeripheralInfo)} from '{message}', " +
						"invalid peripheral address [" + parts[0] + "]. Address for OSX must be valid Guid string", ex);
				}
			}
		}

		private class BleOsxServiceInfo : BleServiceInfo
		{
			private BleOsxServiceInfo(Guid id, BlePeripheralInfo peripheral) : base(id, peripheral)
			{
			}

			/// <summary>
			/// Expects "serviceGuid|peripheralPayload"; splitting into two parts keeps the
			/// peripheral's own '|' intact, so "S|P|Lamp" gives service S on peripheral P named
			/// Lamp.
			/// </summary>
			public static BleServiceInfo ParseFromString(string message)
			{
				if (string.IsNullOrEmpty(message))
				{
					throw new ArgumentNullException(nameof(message));
				}

				var parts = message.Split(new[] {'|'}, 2, StringSplitOptions.RemoveEmptyEntries);

				// Fewer than two parts, such as a bare service Guid, throws ArgumentException,
				// which the discovery handlers catch and log.
				if (parts.Length < 2) throw new ArgumentException("Invalid string [" + message + "]");


				if (!Guid.TryParseExact(parts[0], "D", out var id))
				{
					throw new ArgumentException("Invalid serviceHandler id [" + parts[0] +
					                            "]. Service ID must be valid Guid string");
				}

				var p = BleOsxPeripheralInfo.ParseFromString(parts[1]);

				return new BleOsxServiceInfo(id, p);
			}
		}

		private class BleOsxCharacteristicInfo : BleCharacteristicInfo
		{
			private BleOsxCharacteristicInfo(Guid id, BleServiceInfo service,
				BleCharacteristicProperties properties) : base(id, service,
				properties)
			{
			}

			/// <summary>
			/// Expects "properties|characteristicGuid|servicePayload": "18|C|S|P|Lamp" gives
			/// properties 18, id C, and service S on peripheral P named Lamp.
			/// </summary>
			public static BleCharacteristicInfo ParseFromString(string message)
			{
				if (string.IsNullOrEmpty(message))
				{
					throw new ArgumentNullException(nameof(message));
				}

				var parts = message.Split(new[] {'|'}, 3, StringSplitOptions.RemoveEmptyEntries);

				if (parts.Length < 3) throw new ArgumentException("Invalid string [" + message + "]");

				// Properties arrive as a decimal integer and are cast straight to the
				// BleCharacteristicProperties flag mask.
				if (!int.TryParse(parts[0], out var pI))
				{
					throw new ArgumentException("Invalid characteristic properties [" + parts[0] +
					                            "]. Properties mut be passed as int representing binary mask");
				}

				if (!Guid.TryParseExact(parts[1], "D", out var id))
				{
					throw new ArgumentException("Invalid characteristic id [" + parts[1] +
					                            "]. Characteristic ID be valid Guid string");
				}

				var s = BleOsxServiceInfo.ParseFromString(parts[2]);

				return new BleOsxCharacteristicInfo(id, s, (BleCharacteristicProperties) pI);
			}
		}

		// ReSharper disable once InconsistentNaming
		private delegate void UnitySendMessageCallbackDelegate(IntPtr objectName, IntPtr commandName,
			IntPtr commandData);
	}
}
