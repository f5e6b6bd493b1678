/*
 * Finds the remote's receive characteristic, subscribes to its notifications and forwards each
 * parsed button frame as a characteristic change. Discovery picks the characteristic and starts
 * the subscription. The subscription callback stores its outcome in the flag that CheckState
 * reports, so the service becomes ready only after that callback succeeds. Each notification is
 * parsed into CycplusBc2Value and passed on only when the check reports Success. No commands are
 * sent to the device.
 */
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble.Cycplus
{
	// Service implementation for Cycplus BC2
	public class CycplusBc2Service : BleService
	{
		private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

		private BleCharacteristicInfo rxCharacteristic;

		private bool rxSubscribed;

		public CycplusBc2Service(BleServiceInfo service, IDeviceEnvironment settings, IBleHwInterface hwInterface,
								 ServiceStateChanged serviceStateChanged,
								 ServiceCapabilitiesUpdated serviceCapabilitiesUpdated)
			: base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
		{
			// Expose remote control capability (both buttons always present)
			CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.RemoteControl, false);
		}

		/// <summary>
		/// True only after the notification subscription has succeeded.
		/// </summary>
		protected override bool CheckState() => rxSubscribed;

		protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) => null;

		public override bool SendCommand(Command command)
		{
			// No control commands defined for BC2 (App->Device not used at the moment)
			return false;
		}

		protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
		{
			if (!response.IsSuccess)
			{
				State = ServiceState.Failed;
				return;
			}

			// Every matching characteristic is subscribed; if more than one matches, the field
			// keeps the last one.
			foreach (var characteristic in response.Data)
			{
				if (characteristic.MatchGuid(BleApi.Characteristics.CycplusBc2Rx))
				{
					rxCharacteristic = characteristic;
					// Enable notifications so incoming BC2 button frames (ID=0x02) flow to OnRxChanged.
					SubscribeCharacteristic(characteristic, OnRxSubscribed, OnRxChanged, true);
				}
			}

			// Without the receive characteristic no button data can arrive, so the service is
			// marked Failed.
			if (rxCharacteristic == null)
			{
				Log.Warn("Cycplus BC2: RX notify characteristic not found in service {Service}", ServiceInfo.Id);
				State = ServiceState.Failed;
			}
		}
		private void OnRxSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
									BleResponse response)
		{
			// The flag is overwritten on every callback, so a later failed subscription clears
			// readiness.
			rxSubscribed = response.IsSuccess;
			if (rxSubscribed)
			{
				Log.Info("Cycplus BC2: RX notifications enabled (ID=0x02 button events)");
			}
			else
			{
				Log.Error("Cycplus BC2: Failed to subscribe RX characteristic");
				State = ServiceState.Failed;
			}
			CheckAndSetState();
		}

		private void OnRxChanged(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
													BleResponse<byte[]> response)
		{
			if (CheckCharacteristicResponse(characteristic, response, (_, bleResponse) => new CycplusBc2Value(bleResponse.Data), out var changeValueResponse)
			 != CommandResponseCode.Success)
			{
				return;
			}

			InvokeCharacteristicChanged(changeValueResponse);
		}
	}
}
