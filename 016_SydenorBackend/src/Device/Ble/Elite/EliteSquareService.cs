/*
 * Reads Elite Square shifting status and button notifications over BLE; it sends no commands, and
 * SendCommand rejects every one. During discovery it subscribes to each characteristic it
 * recognises. It marks the service ready once every discovered characteristic has confirmed its
 * subscription. Status notifications are parsed into a VirtualGear, which is published as a
 * NativeGearChangedMessage only when it differs from CurrentGear. Button notifications are parsed
 * into twenty press and release events. These are passed to SquareButtonsUpdated and
 * InvokeCharacteristicChanged. A failed subscription or a parse error sets the state to Failed.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using PeldaRia.Logging;
using PeldaRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ble.Elite
{
    /// <summary>
    /// BLE service for Elite Square virtual shifting.
    /// Subscribes to EliteStatusSquareBike for gear status and current gear index, and to EliteStatusButtonsBike for button events.
    /// </summary>
    public class EliteSquareService : BleService
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Null means the characteristic was not found during discovery; CheckState then ignores
        /// it.
        /// </summary>
        BleCharacteristicInfo squareStatusCharacteristic;
        BleCharacteristicInfo squareButtonsCharacteristic;
        /// <summary>
        /// Set only by the subscribe callbacks on success and read by CheckState.
        /// </summary>
        bool squareStatusSubscribed;
        bool squareButtonsSubscribed;

        /// <summary>
        /// Guards debug logging so that log arguments, such as the pressed-button query, are built
        /// only when debug output is on.
        /// </summary>
        private static bool Debug
        {
            get { return Log.IsDebugEnabled; }
        }

        /// <summary>
        /// Starts at indexes (0, 0); each parsed status is compared against it so that only changes
        /// are published.
        /// </summary>
        VirtualGear CurrentGear { get; set; }

        /// <summary>
        /// Raised once per buttons notification with all twenty events; pressed state comes from
        /// the parity of each button's counter nibble.
        /// </summary>
        public event Action<IReadOnlyList<EliteSquareButtonEvent>> SquareButtonsUpdated;

        private readonly IEventAggregator messenger;

        public EliteSquareService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
            IEventAggregator messenger)
            : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
            // A null messenger throws here, so later publish calls can rely on it.
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
            CurrentGear = VirtualGear.WithIndexes(0, 0);
        }

        /// <summary>
        /// No command type maps to a characteristic, since this service writes nothing.
        /// </summary>
        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) => null;

        public override bool SendCommand(Command command)
        {
            // Every command is refused with a warning and false; the command's own action is never
            // invoked here.
            Log.Warn("[{Device}] SendCommand not supported for EliteSquare service", DeviceLogFormatter.ToLogObject(ServiceInfo));
            return false;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.EliteStatusSquareBike))
                {
                    squareStatusCharacteristic = characteristic;
                    // Subscribing straight away means notifications can arrive before discovery
                    // finishes; SquareStatusSubscribed records the outcome.
                    SubscribeCharacteristic(squareStatusCharacteristic, SquareStatusSubscribed, SquareStatusRead);
                    AddSupportedCapability(DeviceCapability.InternalShifting);
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.EliteStatusButtonsBike))
                {
                    squareButtonsCharacteristic = characteristic;
                    SubscribeCharacteristic(squareButtonsCharacteristic, SquareButtonsSubscribed, SquareButtonsRead);
                    // The buttons characteristic registers the service as a remote-control source,
                    // separate from the shifting capability above.
                    CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.RemoteControl);
                }
            });

            if (Debug)
            {
                Log.Debug("[{Device}] EliteSquare characteristics discovered: Status={Status}, Buttons={Buttons}",
                    DeviceLogFormatter.ToLogObject(ServiceInfo),
                    squareStatusCharacteristic != null, squareButtonsCharacteristic != null);
            }

            // Either characteristic alone is enough; only when both are missing is the service
            // failed.
            if (squareStatusCharacteristic is null && squareButtonsCharacteristic is null)
            {
                Log.Error("[{Device}] No Elite Square characteristics found", DeviceLogFormatter.ToLogObject(ServiceInfo));
                State = ServiceState.Failed;
            }

            // Subscriptions report back through their callbacks, which set the flags and call this
            // check again, so readiness can be reached later than here.
            CheckAndSetState();
        }

        private void SquareStatusSubscribed(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse response)
        {
            // Only a successful subscription sets the flag; a failure marks the whole service
            // Failed, even if the other characteristic works.
            if (response.IsSuccess)
            {
                if (Debug)
                {
                    Log.Debug("[{Device}] EliteStatusSquareBike subscribed successfully", DeviceLogFormatter.ToLogObject(characteristic));
                }

                squareStatusSubscribed = true;
            }
            else
            {
                Log.Error("[{Device}] Failed to subscribe to EliteStatusSquareBike", DeviceLogFormatter.ToLogObject(characteristic));
                State = ServiceState.Failed;
            }
            CheckAndSetState();
        }

        private void SquareStatusRead(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response)
        {
            // A parse failure (too short, or a non-sequential layout under 14 bytes) marks the
            // service Failed and skips gear handling; errors after parsing are only logged.
            EliteSquareStatusValue statusValue;
            try
            {
                statusValue = new EliteSquareStatusValue(response.Data);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[{Device}] EliteStatusSquareBike parse error: {Data}",
                    DeviceLogFormatter.ToLogObject(characteristic), response.Data?.ToHexString());
                State = ServiceState.Failed;
                return;
            }

            try
            {
                VirtualGear newGear;
                if (statusValue.IsSequentialGear)
                {
                    // Sequential mode: front = -1, rear = current gear - 1 (0-based index)
                    newGear = VirtualGear.WithIndexes(statusValue.CurrentSequentialGear > 0 ? statusValue.CurrentSequentialGear - 1 : 0, -1);
                }
                else
                {
                    byte frontGear = statusValue.CurrentFrontGear;
                    byte rearGear = statusValue.CurrentRearGear;
                    // Out-of-range positions are clamped to the reported count: front 3 with a
                    // count of 2 becomes 2, then index 1.
                    if (frontGear > statusValue.FrontGearCount)
                    {
                        Log.Warn("[{Device}] CurrentFrontGear ({FrontGear}) > FrontGearCount ({FrontGearCount}), clamping",
                            DeviceLogFormatter.ToLogObject(characteristic), frontGear, statusValue.FrontGearCount);
                        frontGear = statusValue.FrontGearCount;
                    }
                    if (rearGear > statusValue.RearGearCount)
                    {
                        Log.Warn("[{Device}] CurrentRearGear ({RearGear}) > RearGearCount ({RearGearCount}), clamping",
                            DeviceLogFormatter.ToLogObject(characteristic), rearGear, statusValue.RearGearCount);
                        rearGear = statusValue.RearGearCount;
                    }

                    // Positions are 1-based and become 0-based indexes, with 0 kept at 0. Rear is
                    // the first argument: front 2 and rear 7 give WithIndexes(6, 1).
                    int frontIndex = frontGear > 0 ? frontGear - 1 : 0;
                    newGear = VirtualGear.WithIndexes(rearGear > 0 ? rearGear - 1 : 0, frontIndex);
                }

                // Compared with VirtualGear.Equals. CurrentGear is updated before publishing, so
                // the same gear is not published again even if the publish throws.
                if (!newGear.Equals(CurrentGear))
                {
                    CurrentGear = newGear;
                    try
                    {
                        // Publishing errors are caught here so they don't reach the outer catch or
                        // affect the debug logging that follows.
                        messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(CurrentGear));
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "[{Device}] EliteStatusSquareBike CurrentGearChanged handler error: Current={Current}",
                            DeviceLogFormatter.ToLogObject(characteristic), CurrentGear);
                    }
                }

                if (Debug)
                {
                    if (statusValue.IsSequentialGear)
                    {
                        Log.Debug("[{Device}] Status: Seq={Gear}/{Total}, Profile={P}, Batt={B}%",
                            DeviceLogFormatter.ToLogObject(characteristic),
                            statusValue.CurrentSequentialGear, statusValue.SequentialTotalGears,
                            statusValue.ActiveProfile, statusValue.BatteryPercent);
                    }
                    else
                    {
                        Log.Debug("[{Device}] Status: Front={F}/{FC}, Rear={R}/{RC}, Profile={P}, Batt={B}%",
                            DeviceLogFormatter.ToLogObject(characteristic),
                            statusValue.CurrentFrontGear, statusValue.FrontGearCount,
                            statusValue.CurrentRearGear, statusValue.RearGearCount,
                            statusValue.ActiveProfile, statusValue.BatteryPercent);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[{Device}] EliteStatusSquareBike processing error: {Data}",
                    DeviceLogFormatter.ToLogObject(characteristic), response.Data?.ToHexString());
            }
        }

        private void SquareButtonsSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
        {
            if (response.IsSuccess)
            {
                if (Debug)
                {
                    Log.Debug("[{Device}] EliteStatusButtonsBike subscribed successfully", DeviceLogFormatter.ToLogObject(characteristic));
                }

                squareButtonsSubscribed = true;
            }
            else
            {
                Log.Error("[{Device}] Failed to subscribe to EliteStatusButtonsBike", DeviceLogFormatter.ToLogObject(characteristic));
                State = ServiceState.Failed;
            }
            CheckAndSetState();
        }

        private void SquareButtonsRead(IBleHwInterface hwInterface,
            BleCharacteristicInfo characteristic,
            BleResponse<byte[]> response)
        {
            // The try also covers the SquareButtonsUpdated and InvokeCharacteristicChanged calls.
            // An exception thrown by a subscriber is therefore logged as a parse error and also
            // marks the service Failed.
            try
            {
                EliteSquareButtonEventsValue buttonsValue = new EliteSquareButtonEventsValue(response.Data);
                SquareButtonsUpdated?.Invoke(buttonsValue.ButtonEvents);
                InvokeCharacteristicChanged(buttonsValue);
                if (Debug)
                {
                    // Lazy query, evaluated only by string.Join inside this debug branch.
                    var pressed = buttonsValue.ButtonEvents.Where(e => e.IsPressed).Select(e => e.ButtonNumber);
                    Log.Debug("[{Device}] Buttons: {Count} events, pressed=[{Buttons}]",
                        DeviceLogFormatter.ToLogObject(characteristic),
                        buttonsValue.ButtonEvents.Count,
                        string.Join(",", pressed));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[{Device}] EliteStatusButtonsBike parse error: {Data}",
                    DeviceLogFormatter.ToLogObject(characteristic), response.Data?.ToHexString());
                State = ServiceState.Failed;
            }
        }

        protected override bool CheckState()
        {
            // A characteristic that was never discovered counts as satisfied, so readiness waits
            // only on the subscriptions that were actually started.
            bool statusOk = squareStatusCharacteristic is null || squareStatusSubscribed;
            bool buttonsOk = squareButtonsCharacteristic is null || squareButtonsSubscribed;
            return statusOk && buttonsOk;
        }
    }
}
