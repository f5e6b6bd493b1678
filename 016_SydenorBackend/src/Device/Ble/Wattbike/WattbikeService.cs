/*
 * Drives a Wattbike trainer's proprietary BLE service. After characteristic discovery it picks the
 * model-specific write and read characteristics, subscribes to notifications on the read one and
 * sends an init packet. Only a successful init reply enables the gear and system-weight commands,
 * the internal shifting capability and the initialized flag that CheckState reports; it then asks
 * for the current gear. Commands go out as writes, and replies and button events come back as
 * notifications that are decoded into WattbikeResponseValue and dispatched by command type to
 * update gear, shifter and erg/sim state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Wattbike;

public class WattbikeService : BleService {

    private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
    /// <summary>
    /// Both are set in CharacteristicsDiscovered to the first discovered characteristic that
    /// matches any supported model's GUID, and are null until then.
    /// </summary>
    private BleCharacteristicInfo writeCharacteristic;
    private BleCharacteristicInfo readCharacteristic;

    /// <summary>
    /// Resolved once from the service GUID, and passed to every WattbikeFactory call to pick the
    /// packet format.
    /// </summary>
    private readonly WattbikeModel wattbikeModel;

    /// <summary>
    /// Last gear reported by the bike, as a zero-based index. It is compared on each gear response
    /// so that only changes are published.
    /// </summary>
    private VirtualGear CurrentGear { get; set; }

    /// <summary>
    /// Weight last written to the device. It is null until the first write callback runs, so the
    /// first SetSystemWeight always performs a write.
    /// </summary>
    private SystemWeightParams systemWeightOnDevice;
    /// <summary>
    /// Set only by a successful init reply. CheckState returns it, so the service does not count as
    /// ready before that reply.
    /// </summary>
    private bool initialized;
    private bool inErgMode;
    private bool inSimMode;
    private readonly IEventAggregator messenger;

    public event Action<ShifterEvent> ShifterEventReceived;

    /// <summary>
    /// True only when debug logging is on and the Wattbike BLE debug setting is enabled.
    /// </summary>
    private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleWattbike;

    public WattbikeService(
        BleServiceInfo serviceInfo, 
        IDeviceEnvironment settings,
        IBleHwInterface hwInterface,
        ServiceStateChanged serviceStateChanged,
        ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
        IEventAggregator messenger) : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None) {
        this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        // Throws for a service GUID that is not one of the three Wattbike services, so
        // construction fails right away.
        wattbikeModel = WattbikeUtils.GetModelForService(serviceInfo.Id);
        // Starting gear until the first gear response replaces it.
        CurrentGear = VirtualGear.WithIndexes(0, -1);
    }

    public override bool SendCommand(Command command) {
        // Returns null when the command cannot be sent, and the call then reports failure.
        var characteristic = CheckServiceCanSendCommand(command);
        if (characteristic == null) {
            return false;
        }

        // Only the two Wattbike-specific commands are handled here. SetSystemWeight builds its
        // parameters from the current settings each time it is sent, and every other type falls
        // back to the base service.
        return command.Type switch {
            CommandType.GetCurrentGear => ProcessBasicCommand(
                command, 
                characteristic, 
                SendGetCurrentGear),
            CommandType.SetSystemWeight => ProcessBasicCommand(
                command, 
                characteristic, 
                () => new SystemWeightParams(settings),
                SendSetSystemWeight),
            _ => base.SendCommand(command)
        };
    }

    protected override void CharacteristicsDiscovered(
        BleResponse<List<BleCharacteristicInfo>> response) {
        
        // Each model exposes its own GUIDs, and the first match among the discovered
        // characteristics is used.
        writeCharacteristic = response.Data.FirstOrDefault(c =>
            c.MatchGuid(BleApi.Characteristics.WattbikeAtomWrite) ||
            c.MatchGuid(BleApi.Characteristics.WattbikeAtomXWrite) ||
            c.MatchGuid(BleApi.Characteristics.WattbikeProtonWrite)
        );
        readCharacteristic = response.Data.FirstOrDefault(c =>
            c.MatchGuid(BleApi.Characteristics.WattbikeAtomRead) ||
            c.MatchGuid(BleApi.Characteristics.WattbikeAtomXRead) ||
            c.MatchGuid(BleApi.Characteristics.WattbikeProtonRead)
        );

        // A missing characteristic marks the service failed, but discovery carries on and the init
        // write below is still attempted.
        if (readCharacteristic == null) {
            Log.Warn("[ReadCharacteristic] Read characteristic not found.");
            State = ServiceState.Failed;
        } else {
            SubscribeCharacteristic(readCharacteristic,
                OnCharacteristicValueSubscribed,
                OnCharacteristicValueRead,
                true
            );
        }
        
        if (writeCharacteristic == null) {
            Log.Warn("[WriteCharacteristic] Write characteristic not found.");
            State = ServiceState.Failed;
        }

        // A write that cannot be issued marks the service failed here; a failed reply is handled
        // inside the SendInit callback.
        if (!SendInit()) {
            State = ServiceState.Failed;
        }
    }

    /// <summary>
    /// Routes both supported commands to the write characteristic and returns null for any other
    /// type.
    /// </summary>
    protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type) {
        return type switch {
            CommandType.GetCurrentGear => writeCharacteristic,
            CommandType.SetSystemWeight => writeCharacteristic,
            
            _ => null
        };
    }

    protected override bool CheckState() {
        return initialized;
    }

    /// <summary>
    /// Writes the model's init packet with response. On success, both command flags are added in a
    /// single OR'd call, the service is marked initialized and its state is re-evaluated, and then
    /// the current gear is requested.
    /// </summary>
    private bool SendInit() {
        return WriteCharacteristicRaw(
            writeCharacteristic,
            WattbikeFactory.InitPacket(wattbikeModel),
            BleCharacteristicWriteType.WriteWithResponse,
            (_, __, response) => {
                if (response.IsSuccess) {
                    AddSupportedCommand(CommandType.GetCurrentGear | CommandType.SetSystemWeight);
                    AddSupportedCapability(DeviceCapability.InternalShifting);
                    initialized = true;
                    CheckAndSetState();
                    SendCommand(CommandFactory.GetCurrentGear());
                } else {
                    State = ServiceState.Failed;
                    Log.Warn("[{Device}] Init command failed", writeCharacteristic.ToLogObject());
                }
            }
        );
    }

    private bool SendSetSystemWeight(
        Command command, 
        BleCharacteristicInfo characteristic, 
        SystemWeightParams systemWeightParams) {

        // Skips the write when the cached device weight equals the new value, relying on
        // SystemWeightParams equality. A null cache never equals a non-null value.
        if (!Equals(systemWeightOnDevice, systemWeightParams)) {
            return WriteCharacteristic(characteristic,
                WattbikeFactory.SetSystemWeightPacket(wattbikeModel, systemWeightParams),
                BleCharacteristicWriteType.WriteWithResponse,
                (_, __, ___) => {
                    systemWeightOnDevice = systemWeightParams;
                    if (command == GetAndRemoveCommand(characteristic)?.Command) {
                        command.InvokeSuccessAction();
                    }
                });
        }
        
        // There is nothing to write, so the command is removed and completed straight away.
        RemoveAndInvokeCommandSuccess(command, characteristic);
        return true;
    }

    /// <summary>
    /// Only sends the request. GetGear replies on the subscribed read characteristic are handled by
    /// ProcessGearResponse.
    /// </summary>
    private bool SendGetCurrentGear(BleCharacteristicInfo characteristic) {
        return WriteCharacteristic(characteristic, 
            WattbikeFactory.GetCurrentGearPacket(wattbikeModel),
            BleCharacteristicWriteType.WriteWithResponse);
    }

    private void OnCharacteristicValueSubscribed(
        IBleHwInterface hwInterface, 
        BleCharacteristicInfo characteristic,
        BleResponse response) {

        // Failure is only logged and does not change the service state.
        if (!response.IsSuccess) {
            Log.Warn("[{Device}] Subscription to read characteristic failed: {Characteristic}",
                characteristic.ToLogObject());
        }
    }

    private void OnCharacteristicValueRead(
        IBleHwInterface hwInterface, 
        BleCharacteristicInfo characteristic,
        BleResponse<byte[]> response) {
        
        // Wraps the raw bytes in WattbikeResponseValue, which supplies the command type and
        // payload used below.
        var code = CheckCharacteristicResponse(
            characteristic,
            response,
            (_, bleResponse) => new WattbikeResponseValue(characteristic.Id, bleResponse.Data),
            out var responseValue);
        if (code != CommandResponseCode.Success) {
            Log.Warn(
                "[{Device}] Read characteristic invalid response: {Characteristic}",
                characteristic.ToLogObject(),
                characteristic.ToLogObject());
            return;
        }

        if (Debug) {
            Log.Debug(
                "[{Device}] Received response: {Response}",
                characteristic.ToLogObject(),
                responseValue);
        }

        // SystemInit notifications need no handling here, because init completion is taken from
        // the write callback in SendInit.
        switch (responseValue.CommandType) {
            case WattbikeCommand.GetGear:
                ProcessGearResponse(responseValue);
                break;
            case WattbikeCommand.BikeRightShifterEvent:
                ProcessRightShifterEvent(responseValue);
                break;
            case WattbikeCommand.BikeLeftShifterEvent:
                ProcessLeftShifterEvent(responseValue);
                break;
            case WattbikeCommand.GetGradient:
                GetSimMode(responseValue);
                break;
            case WattbikeCommand.GetErgMode:
                GetErgMode(responseValue);
                break;
            case WattbikeCommand.SystemInit:
                break;
            default: {
                // Unknown types are logged with their payload in hex through Log.Once, keyed by
                // the command type.
                Log.Once(responseValue.CommandType)?.Warn("[{Device}] Unexpected command type: {CommandType}. Values {Value}",
                    characteristic.ToLogObject(),
                    responseValue.CommandType,
                    responseValue.DataPayload.ToHexString());
                break;
            }
        }
    }

    private void ProcessGearResponse(WattbikeResponseValue value) {
        var data = value.DataPayload;
        // The payload must hold two bytes, the current gear and then the requested gear; shorter
        // payloads are dropped with a warning.
        if (data.Length < 2) {
            Log.Warn("[{Device}] Gear response payload too short", writeCharacteristic.ToLogObject());
            return;
        }

        var currentGear = data[0];
        var requestedGear = data[1];

        // The device gear byte is converted to a zero-based index, so a byte of 5 becomes index 4.
        // The second index is fixed at -1.
        var newGear = VirtualGear.WithIndexes(currentGear - 1, -1 );
        // Publishes NativeGearChangedMessage only on a change, so repeated reports of the same
        // gear stay silent.
        if (!newGear.Equals(CurrentGear)) {
            CurrentGear = newGear;
            messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(newGear));
        }
        // The requested gear is only logged.
        if (Debug) {
            Log.Debug("[{Device}] Gear updated: {Gear} Requested: {Requested}", writeCharacteristic.ToLogObject(), currentGear, requestedGear);
        }
    }

    private void ProcessRightShifterEvent(WattbikeResponseValue value) {
        var data = value.DataPayload;
        // Byte 0 is the button and byte 1 the event type, both cast straight to enums. Shorter
        // payloads are ignored without logging.
        if (data.Length < 2) {
            return;
        }

        var button = (ShifterButton)data[0];
        var eventType = (ShifterEventType)data[1];
        var shifterEvent = new ShifterEvent(ShifterSide.Right, button, eventType);
        ShifterEventReceived?.Invoke(shifterEvent);
        if (Debug) {
            Log.Debug("[{Device}] Right shifter event: Button={Button} Event={Event}", writeCharacteristic.ToLogObject(), button, eventType);
        }
    }

    private void ProcessLeftShifterEvent(WattbikeResponseValue value) {
        var data = value.DataPayload;
        // Same layout as the right shifter, but tagged as the left side.
        if (data.Length < 2) {
            return;
        }

        var button = (ShifterButton)data[0];
        var eventType = (ShifterEventType)data[1];
        var shifterEvent = new ShifterEvent(ShifterSide.Left, button, eventType);
        ShifterEventReceived?.Invoke(shifterEvent);
        if (Debug) {
            Log.Debug("[{Device}] Left shifter event: Button={Button} Event={Event}", writeCharacteristic.ToLogObject(), button, eventType);
        }
    }

    private void GetErgMode(WattbikeResponseValue value) {
        var data = value.DataPayload;
        // Layout: byte 0 is the mode, bytes 1-2 the power as a UInt16 in machine byte order, and
        // byte 3 the requested power. Fewer than four bytes are ignored.
        if (data.Length < 4) {
            return;
        }

        var bm = data[0];
        // support only bm=2
        var power = BitConverter.ToUInt16(data, 1);
        var requestedPower = data.Length > 3 ? data[3] : (byte)0;
        
        // Any mode byte other than 2 clears erg mode but leaves sim mode unchanged; entering erg
        // mode clears sim mode.
        inErgMode = bm == 2;
        if (inErgMode) {
            inSimMode = false;
        }

        if (Debug) {
            Log.Debug(
                "[{Device}] Get Erg mode: {Mode} Power: {Power} Requested: {Requested}",
                writeCharacteristic.ToLogObject(),
                inErgMode,
                power,
                requestedPower);
        }
    }

    private void GetSimMode(WattbikeResponseValue value) {
        var data = value.DataPayload;
        if (data.Length < 4) {
            return;
        }

        // Bytes 0-3 are read as a float gradient, which is only logged. Any gradient reply of
        // valid length switches to sim mode and clears erg mode.
        var gradient = BitConverter.ToSingle(data, 0);
        inSimMode = true;
        inErgMode = false;
        if (Debug) {
            Log.Debug("[{Device}] Get Sim mode gradient: {Gradient}", writeCharacteristic.ToLogObject(), gradient);
        }
    }
}
