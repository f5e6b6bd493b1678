/*
 * Subscribes to a Wahoo shifter button characteristic and a steering and braking status
 * characteristic. It turns status notifications that carry gearing into NativeGearChangedMessage
 * events on the event aggregator. It forwards button notifications that have button info as
 * characteristic changes. It accepts no commands. The service is ready only after both
 * subscriptions succeed.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using PeldaRia.Logging;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Settings;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Wahoo;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class WahooSteeringAndBreakingService : global::Sydenor.Backend.Device.Ble.Service.BleService
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug logs need both the debug level and the Wahoo configuration switch.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleWahoo;
        /// <summary>
        /// Together with shifterButtonSubscribed, this must be true for CheckState, so a device
        /// missing either characteristic never becomes ready.
        /// </summary>
        private bool statusSubscribed = false;
        private bool shifterButtonSubscribed = false;
        /// <summary>
        /// Starts at indexes 0 and 0 and is replaced by each status notification that carries
        /// gearing.
        /// </summary>
        private VirtualGear CurrentGear { get; set; } = VirtualGear.WithIndexes(0, 0);
        /// <summary>
        /// Required by the constructor, which throws ArgumentNullException on null.
        /// </summary>
        private readonly IEventAggregator messenger;


        public WahooSteeringAndBreakingService(
            BleServiceInfo serviceInfo,
            IDeviceEnvironment settings,
            IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            IEventAggregator messenger,
            FixType fixesToApply = FixType.None
        )
            : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated,
                fixesToApply)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        }


        protected override void CharacteristicsDiscovered(
            BleResponse<List<BleCharacteristicInfo>> response
        )
        {
            // Base discovery handling is not called here, so only these two characteristics are
            // acted on and all others are ignored.
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.WahooBikeShifterButtonCharacteristic))
                {
                    if (Debug)
                    {
                        Log.Debug("[{Device}] Found shifter button characteristic",
                            DeviceLogFormatter.ToLogObject(characteristic));
                    }

                    SubscribeCharacteristic(characteristic,
                        ShifterButtonCharacteristicSubscribed,
                        ShifterButtonCharacteristic, true);
                    this.CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.RemoteControl,
                        false); // this could be first call that tell us abut shifter capabilities, at least DevicesRequest has no Capabilities at this point, so we need to call this here
                    // Finding the button characteristic is what marks the device as capable of
                    // internal shifting.
                    AddSupportedCapability(DeviceCapability.InternalShifting);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.WahooSteeringAndBrakingStatusCharacteristic))
                {
                    if (Debug)
                    {
                        Log.Debug("[{Device}] Found status characteristic",
                            DeviceLogFormatter.ToLogObject(characteristic));
                    }

                    SubscribeCharacteristic(characteristic,
                        StatusCharacteristicSubscribed,
                        StatusCharacteristicRead, true);
                }
            });
        }


        private void StatusCharacteristicRead(
            IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response
        )
        {
            // Null or empty notifications are dropped without logging or error.
            if (response?.Data == null || response.Data.Length == 0)
            {
                return;
            }

            if (Debug)
            {
                Log.Debug("[{Device}] Status characteristic read data: {StatusData}",
                    DeviceLogFormatter.ToLogObject(characteristic), response.Data.ToHexString());
            }

            if (characteristic.MatchGuid(BleApi.Characteristics.WahooSteeringAndBrakingStatusCharacteristic))
            {
                // If parsing fails, for example on data shorter than two bytes, the result is not
                // Success and the notification is ignored.
                var result =
                    CheckCharacteristicResponse(characteristic, response,
                        (_, bleResponse) => new SteeringAndBreakingValue(bleResponse.Data), out var value);

                if (result != CommandResponseCode.Success)
                {
                    return;
                }

                // Without the gearing flag, Gear is null, so the method returns before reading it
                // and CurrentGear stays as it was.
                if (!value.Flag.HasFlag(SteeringAndBreakingValue.SteeringAndBrakingFlags.Gearing))
                {
                    return;
                }

                // The rear index is passed first and the front index second. The gear counts are
                // not used.
                CurrentGear = VirtualGear.WithIndexes(value.Gear.RearGearIndex,
                    value.Gear.FrontGearIndex);

                // The message is published on a background thread, so subscribers should not
                // expect the caller's thread.
                this.messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(CurrentGear));
            }
        }


        private void ShifterButtonCharacteristic(
            IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response
        )
        {
            if (response?.Data == null || response.Data.Length == 0)
            {
                return;
            }

            if (Debug)
            {
                Log.Debug("[{Device}] Shifter Button characteristic read data: {StatusData}",
                    DeviceLogFormatter.ToLogObject(characteristic), response.Data.ToHexString());
            }

            if (characteristic.MatchGuid(BleApi.Characteristics.WahooBikeShifterButtonCharacteristic))
            {
                var result =
                    CheckCharacteristicResponse(characteristic, response,
                        (_, bleResponse) => new WahooBikeShifterButton(bleResponse.Data), out var value);

                if (result != CommandResponseCode.Success)
                {
                    return;
                }

                // Notifications without button info are not forwarded.
                if (!value.HasButtonsInfo())
                {
                    return;
                }

                InvokeCharacteristicChanged(value);
            }
        }


        private void StatusCharacteristicSubscribed(
            IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse response
        )
        {
            if (Debug)
            {
                Log.Debug("[{Device}] Status characteristic subscribed",
                    DeviceLogFormatter.ToLogObject(characteristic));
            }

            statusSubscribed = true;
            CheckAndSetState();
        }


        private void ShifterButtonCharacteristicSubscribed(
            IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse response
        )
        {
            if (Debug)
            {
                Log.Debug("[{Device}] Shifter Button characteristic subscribed",
                    DeviceLogFormatter.ToLogObject(characteristic));
            }

            shifterButtonSubscribed = true;
            CheckAndSetState();
        }


        protected override BleCharacteristicInfo? GetCharacteristicForCommandType(CommandType type)
        {
            // Every command type gets null after logging a warning, so no command can be sent
            // through this service.
            Log.Warn("Wahoo Stearing and Breaking Service does not support commands [CommandType: {CommandType}]",
                type);
            return null;
        }


        protected override bool CheckState()
        {
            // Only the two subscriptions decide readiness here. Base.CheckState is not consulted.
            return statusSubscribed && shifterButtonSubscribed;
        }
    }
}
