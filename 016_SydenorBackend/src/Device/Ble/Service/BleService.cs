/*
 * Runs one BLE service through characteristic discovery, readiness and command exchange on top of
 * an IBleHwInterface. A discovery response goes through CheckCharacteristicDiscoveredResponse into
 * the subclass's CharacteristicsDiscovered hook, and then CheckAndSetState moves to Ready once
 * CheckState agrees. Commands and capabilities added before Ready are held in temporary flags and
 * published on that transition. Outgoing commands are tracked per characteristic so
 * CheckServiceCanSendCommand can refuse overlapping sends, and responses remove the entry and
 * invoke the command's action. Notifications come through a single hwInterface read event and are
 * routed by characteristic id to callbacks registered after a successful subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using NLog;
using Sydenor.Backend.Device.Commands.Extensions;
using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ble.Service
{
    /// <summary>
    /// Base class for all BLE services
    /// Implement:
    /// CharacteristicsDiscovered()
    /// GetCharacteristicForCommandType()
    /// CheckState()
    ///
    /// Call AddSupportedCommand() when other supported commands are initialized(for example in subscribe callback)
    /// Call AddSupportedCapability() when other supported capabilities are initialized(for example in subscribe callback)
    /// Call RecordValue() when value change
    /// Call AddCommand() when asynchronous command is issued and before calling BLE func
    /// Call GetAndRemoveCommand() when asynchronous command response is received
    ///
    /// Call CheckAndSetState() when future is able to be used(for example in subscribe callback)
    /// Call State = ServiceState.Failed on failure like failing subscription
    /// </summary>
    public abstract class BleService : IDeviceCommandProcessor, IDeviceCapabilityProcessor
    {
        /// <summary>
        /// String keys passed to the Log.Once helpers together with device and command details, so
        /// each kind of warning has its own distinct key.
        /// </summary>
        private const string CommandNotSupportedLogOnceKey = "Command not supported";
        private const string ServiceNotReady = "Service not ready";
        private const string NotMatchingCharacteristic = "No matching characteristic";
        private const string Mismatch = "mismatch";

        /// <summary>
        /// Null until a discovery response succeeds with non-empty data, so Characteristics also
        /// returns null before that point.
        /// </summary>
        private List<BleCharacteristicInfo> characteristics;
        /// <summary>
        /// Pending asynchronous commands keyed by the characteristic they were sent on, so there is
        /// one entry per characteristic and AddCommand overwrites any earlier one. Entries leave on
        /// a response, on a failed write, on expiry in InvalidateCommands, or in Release.
        /// </summary>
        private readonly Dictionary<BleCharacteristicInfo, CommandWrapper> commands = new Dictionary<BleCharacteristicInfo, CommandWrapper>();

        /// <summary>
        /// Clock time of the last write that WriteControlResistance saw accepted. While this is
        /// null, NeedsSendResistance always asks for a send.
        /// </summary>
        private TimeSpan? lastResistanceSend;

        /// <summary>
        /// Latest sample per attribute. RecordValue replaces the entry, so only the newest reading
        /// is kept.
        /// </summary>
        private readonly Dictionary<SydenorAttribute, TrainingSample> values = new Dictionary<SydenorAttribute, TrainingSample>();
        private readonly HashSet<SydenorAttribute> supportedAttributes = new HashSet<SydenorAttribute>();

        /// <summary>
        /// Notification callbacks keyed by characteristic id. A later subscription on the same id
        /// replaces the earlier callback.
        /// </summary>
        private readonly Dictionary<Guid, CharacteristicReadCallback> registeredCharacteristicReadEvents = new Dictionary<Guid, CharacteristicReadCallback>();

        private WeakEvent<EventHandler<TrainingSample>> sampleChanged;
        private WeakEvent<CharacteristicChanged> characteristicChanged;

        /// <summary>
        /// Once this holds Failed, the State setter ignores every further change.
        /// </summary>
        private ServiceState state;

        private readonly ServiceStateChanged serviceStateChanged;
        private readonly ServiceCapabilitiesUpdated serviceCapabilitiesUpdated;

        private readonly IBleHwInterface hwInterface;

        private CommandType supportedCommands;
        /// <summary>
        /// Commands collected while the service is not Ready. They are merged into
        /// supportedCommands when State becomes Ready.
        /// </summary>
        private CommandType tempCommands;

        private DeviceCapability supportedCapabilities;
        /// <summary>
        /// Capabilities collected before Ready, ORed into supportedCapabilities on the Ready
        /// transition.
        /// </summary>
        private DeviceCapability tempCapabilities;

        /// <summary>
        /// Handed to BleServiceFix.Fix for every response in CheckCharacteristicResponse before the
        /// subclass parses it.
        /// </summary>
        private readonly FixType fixesToApply;

        protected readonly IDeviceEnvironment settings;

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Verbose logging needs both the logger's debug level and the per-app BLE service flag to
        /// be on.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleService;

        protected BleService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated, FixType fixesToApply = FixType.None)
        {
            ServiceInfo = serviceInfo;
            this.settings = settings;
            this.hwInterface = hwInterface;
            // Both callbacks are invoked without null checks later, so they are rejected here with
            // an ArgumentException.
            this.serviceStateChanged = serviceStateChanged ?? throw new ArgumentException("serviceStateChanged cannot be null");
            this.serviceCapabilitiesUpdated = serviceCapabilitiesUpdated ?? throw new ArgumentException("serviceCapabilitiesUpdated cannot be null");
            this.fixesToApply = fixesToApply;
            // This handler stays attached to the hardware interface until Release detaches it.
            this.hwInterface.CharacteristicReadEvent += CharacteristicReadMainCallback;
        }

        /// <summary>
        /// With no argument, the hardware is asked to discover characteristics. With an earlier
        /// scan result, that result is processed directly. Both paths end in
        /// CheckCharacteristicDiscoveredResponse, which ignores responses for other services.
        /// </summary>
        public void DiscoverCharacteristics(BleResponse<List<BleCharacteristicInfo>> scanCharacteristicsResponse = null)
        {
            if (scanCharacteristicsResponse == null)
            {
                hwInterface.DiscoverCharacteristic(ServiceInfo, CheckCharacteristicDiscoveredResponse);
            }
            else
            {
                CheckCharacteristicDiscoveredResponse(hwInterface, ServiceInfo, scanCharacteristicsResponse);
            }
        }

        public event EventHandler<TrainingSample> SampleChanged
        {
            add => sampleChanged += value;
            remove => sampleChanged -= value;
        }

        public event CharacteristicChanged CharacteristicChanged
        {
            add => characteristicChanged += value;
            remove => characteristicChanged -= value;
        }
        
        public ServiceState State
        {
            get => state;
            protected set
            {
                // Repeated values are ignored, so serviceStateChanged fires only on a real change.
                // Failed is terminal, so a late success after a failed subscription cannot bring
                // the service back to Ready.
                if (state == value || state == ServiceState.Failed)
                    return;

                state = value;

                switch (value)
                {
                    case ServiceState.Ready:
                    {
                        if (Debug)
                            Log.Debug("[{Device}] Service ready", ServiceInfo.ToLogObject());

                        // Uses the SupportedCommands setter, so serviceCapabilitiesUpdated can
                        // fire here before serviceStateChanged. For example, tempCommands =
                        // SetSimParameters with nothing yet supported fires the event.
                        // tempCommands = None returns early because HasFlag(None) is true.
                        SupportedCommands = tempCommands;
                        supportedCapabilities |= tempCapabilities;
                        break;
                    }
                    case ServiceState.Failed:
                        Log.Warn("[{Device}] Service failed", ServiceInfo.ToLogObject());
                        break;
                }

                serviceStateChanged(this, state);
            }
        }

        public CommandType SupportedCommands
        {
            get => supportedCommands;
            private set
            {
                // Flags are only ever added here, never removed. HasFlag is true when every bit of
                // value is already present, so no event fires for a value that adds nothing.
                if (supportedCommands.HasFlag(value))
                    return;

                supportedCommands |= value;

                if (Debug)
                    Log.Debug("[{Device}] Supported commands changed: {SupportedCommands}", ServiceInfo.ToLogObject(), supportedCommands);

                serviceCapabilitiesUpdated(this);
            }
        }

        /// <summary>
        /// Before Ready the flags are buffered in tempCommands, and after Ready they are published
        /// immediately. SetSimParameters also registers the CyclingControllable source type with no
        /// attribute.
        /// </summary>
        protected void AddSupportedCommand(CommandType newCommands)
        {
            if (state == ServiceState.Ready)
            {
                SupportedCommands |= newCommands;
            }
            else
            {
                tempCommands |= newCommands;
            }

            if (newCommands.HasFlag(CommandType.SetSimParameters)) {
                CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.CyclingControllable);
            }
        }

        public DeviceCapability SupportedCapabilities => supportedCapabilities;

        /// <summary>
        /// Follows the same buffering rule as AddSupportedCommand. After Ready, a capability
        /// already present is ignored so observers are not notified twice.
        /// </summary>
        protected void AddSupportedCapability(DeviceCapability capability)
        {
            if (state == ServiceState.Ready)
            {
                if (supportedCapabilities.HasFlag(capability))
                    return;

                supportedCapabilities |= capability;
                
                TryTriggerCapabilitiesUpdated();
            }
            else
            {
                tempCapabilities |= capability;
            }
        }

        public bool SupportsCapability(DeviceCapability capability) => SupportedCapabilities.HasFlag(capability);
        public BleServiceInfo ServiceInfo { get; }
        public IReadOnlyList<BleCharacteristicInfo> Characteristics => characteristics;

        /// <summary>
        /// Detaches from the hardware event and drops all registrations and handlers. Pending
        /// commands are discarded without their actions being invoked, and State is left unchanged.
        /// </summary>
        public virtual void Release()
        {
            hwInterface.CharacteristicReadEvent -= CharacteristicReadMainCallback;
            registeredCharacteristicReadEvents.Clear();
            commands.Clear();
            sampleChanged?.RemoveAllHandlers();
            characteristicChanged?.RemoveAllHandlers();
        }

        public bool SupportsCommands(CommandType flags) => SupportedCommands.HasFlag(flags);

        /// <summary>
        /// Rejects every command with NotSupported unless a subclass overrides this.
        /// </summary>
        public virtual bool SendCommand(Command command)
        {
            command.InvokeAction(CommandResponseCode.NotSupported);
            return false;
        }

        public bool SupportsAttribute(SydenorAttribute attribute) => supportedAttributes.Contains(attribute);
        public DeviceSourceType SupportedSourceTypes { get; private set; }

        /// <summary>
        /// After this interval NeedsSendResistance requests a resend even when the value is
        /// unchanged.
        /// </summary>
        protected virtual TimeSpan PreventIdleTimeSpan => TimeSpan.FromSeconds(10);

        public TrainingSample CurrentValue(SydenorAttribute attribute) => values.GetValueOrDefault(attribute);

        /// <summary>
        /// CurrentValue is null for an attribute never recorded. Validity is left to
        /// TrainingSampleValidator, measured against the current clock.
        /// </summary>
        public bool HasValidValue(SydenorAttribute attribute) => TrainingSampleValidator.IsValid(CurrentValue(attribute), Clock.Now);

        public bool MatchGuid(BleService other) => other?.ServiceInfo != null && ServiceInfo.MatchGuid(other.ServiceInfo.Id);

        /// <summary>
        /// Registers a new attribute and ORs in a source type, notifying observers only if
        /// something changed and the service is Ready. SydenorAttribute.None skips the attribute
        /// part. warnMismatch logs an attribute that shows up in data without being announced.
        /// </summary>
        protected void CheckAndAddCapabilities(SydenorAttribute attribute, DeviceSourceType type, bool warnMismatch = false)
        {
            var updated = false;
            if (attribute != SydenorAttribute.None && !SupportsAttribute(attribute))
            {
                supportedAttributes.Add(attribute);
                updated = true;

                if (warnMismatch)
                    WarnFeatureVsDataMismatch(attribute);
            }

            var oldSourceTypes = SupportedSourceTypes;
            SupportedSourceTypes |= type;

            // We can compute the power from the speed and a calibrated bike
            if (SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower))
            {
                // For example, existing CyclingPower plus an incoming CyclingSpeedToPower sets
                // both flags, so the derived flag is cleared again. The result equals the old
                // value, so no update is reported.
                SupportedSourceTypes &= ~DeviceSourceType.CyclingSpeedToPower;
            }

            updated |= SupportedSourceTypes != oldSourceTypes;

            if (updated)
            {
                TryTriggerCapabilitiesUpdated();
            }
        }

        /// <summary>
        /// An attribute that was never announced is logged once and registered with no source type,
        /// so later SupportsAttribute calls succeed. The sample is stored and raised whatever the
        /// current state is.
        /// </summary>
        protected void RecordValue(SydenorAttribute type, double value)
        {
            if (!supportedAttributes.Contains(type))
            {
                Log.Once(ServiceInfo, type, nameof(RecordValue))?.Warn("[{Device}] Attribute not registered: {Type}", ServiceInfo.ToLogObject(), type);
                CheckAndAddCapabilities(type, DeviceSourceType.None);
            }

            var sample = new TrainingSample(type, value, Clock.Now);
            values[type] = sample;
            sampleChanged?.Call(this, sample);
        }

        /// <summary>
        /// The creation time is stored with the command in CommandWrapper. Any command already
        /// pending on the same characteristic is overwritten.
        /// </summary>
        protected void AddCommand(BleCharacteristicInfo characteristic, Command command, BaseParams baseParams = null)
        {
            var commandWrapper = new CommandWrapper(command, Clock.Now, baseParams);
            commands[characteristic] = commandWrapper;
        }

        /// <summary>
        /// Returns null without touching the dictionary when the characteristic is null or
        /// ContainsCommand finds no match. Otherwise the entry is removed and returned.
        /// </summary>
        protected CommandWrapper GetAndRemoveCommand(BleCharacteristicInfo characteristic, CommandType commandType)
        {
            if (characteristic == null)
                return null;

            if (!ContainsCommand(characteristic, commandType))
                return null;

            return RemoveCommandInternal(characteristic);
        }

        protected CommandWrapper GetAndRemoveCommand(BleCharacteristicInfo characteristic)
        {
            if (characteristic == null)
                return null;

            if (!ContainsCommand(characteristic))
                return null;

            return RemoveCommandInternal(characteristic);
        }

        /// <summary>
        /// Returns the characteristic to send on, or null when the command must not be sent now.
        /// Checks run in order: readiness, support, a pending command of the same type, a
        /// characteristic from the subclass, and a free characteristic. Callers are expected to
        /// AddCommand on the result before writing.
        /// </summary>
        protected BleCharacteristicInfo CheckServiceCanSendCommand(Command command)
        {
            var commandType = command.Type;
            // Expired entries are purged first so a command whose response never arrived stops
            // blocking new sends of its type or on its characteristic.
            InvalidateCommands();

            var log = ServiceInfo.ToLogObject();

            if (State != ServiceState.Ready)
            {
                Log.Once(ServiceNotReady, log, commandType, State)?.Warn("[{Device}] Unable to send command: {Type}. Service not ready. Service state: {State}", log, commandType, State);
                return null;
            }

            if (!SupportsCommands(commandType))
            {
                Log.Once(CommandNotSupportedLogOnceKey, log, commandType)?.Warn("[{Device}] Unable to send command: {Type}. Command not supported. Supported commands: {SupportedCommands}", log, commandType, SupportedCommands.ToEnumerable());
                return null;
            }

            // Allows only one pending command per type across all characteristics.
            if (ContainsCommand(commandType))
            {
                if (Debug)
                    Log.Debug("[{Device}] Unable to send command: {Type}. Command of this type is being sent right now", log, commandType);

                return null;
            }

            var characteristic = GetCharacteristicForCommandType(commandType);

            if (characteristic == null)
            {
                Log.Once(NotMatchingCharacteristic, log, commandType)?.Warn("[{Device}] Unable to send command: {Type}. No matching characteristic", log, commandType);
                return null;
            }


            // Different command types can share a characteristic, but only one may be in flight on
            // it at a time.
            if (ContainsCommand(characteristic))
            {
                if (Debug)
                    Log.Debug("[{Device}] Unable to send command: {Type}. Other command is being sent on this characteristic right now. Characteristic: {Characteristic}", log, commandType, characteristic.ToLogObject());

                return null;
            }

            return characteristic;
        }

        /// <summary>
        /// Before Ready, changes are only stored, and observers learn of them through the Ready
        /// transition.
        /// </summary>
        private void TryTriggerCapabilitiesUpdated()
        {
            if (state == ServiceState.Ready)
                serviceCapabilitiesUpdated(this);
        }

        private bool ContainsCommand(CommandType commandType) => commands.Values.Any(c => c.Command.Type == commandType);

        private bool ContainsCommand(BleCharacteristicInfo characteristic, CommandType commandType) =>
            commands.ContainsKey(characteristic) &&
            commands.Values.Any(c => c.Command.Type == commandType);

        private bool ContainsCommand(BleCharacteristicInfo characteristic) => commands.ContainsKey(characteristic);

        /// <summary>
        /// The callback goes straight to the hardware and does not use the notification registry.
        /// </summary>
        protected void ReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback) =>
            hwInterface.ReadCharacteristic(characteristic, callback);

        /// <summary>
        /// The read callback is registered only after the subscription succeeds. A failed required
        /// subscription fails the whole service. A failed optional subscription is just dropped,
        /// and notificationEnabledCallback is not called.
        /// </summary>
        protected void SubscribeCharacteristic(BleCharacteristicInfo characteristic, CharacteristicNotificationEnabledCallback notificationEnabledCallback, CharacteristicReadCallback readCallback, bool required = true)
        {
            hwInterface.SubscribeCharacteristic(characteristic, (hw, info, response) =>
            {
                if (!CheckCharacteristicSubscribedResponse(characteristic, response))
                {
                    if (required)
                        State = ServiceState.Failed;

                    return;
                }

                if (readCallback != null)
                    registeredCharacteristicReadEvents[characteristic.Id] = readCallback;

                notificationEnabledCallback?.Invoke(hw, info, response);
            });
        }

        /// <summary>
        /// The hardware raises this for every characteristic it reads. The service check stops a
        /// characteristic with the same id under another service from reaching this service's
        /// callbacks.
        /// </summary>
        private void CharacteristicReadMainCallback(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            if (registeredCharacteristicReadEvents.ContainsKey(characteristic.Id) && characteristic.Service.Equals(ServiceInfo))
                registeredCharacteristicReadEvents[characteristic.Id](hw, characteristic, response);
        }

        /// <summary>
        /// Returns whether the hardware accepted the write. If the write response later fails, the
        /// command pending on this characteristic is removed and its action gets the mapped error,
        /// and the caller's callback is skipped.
        /// </summary>
        protected bool WriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, BleCharacteristicWriteType writeType,
            CharacteristicWroteCallback callback = null)
        {
            if (Debug)
                Log.Debug("[{Device}] Write: {Data}", characteristic.ToLogObject(), data.ToHexString());

            return hwInterface.WriteCharacteristic(characteristic, data, writeType, (hw, info, response) =>
            {
                if (!CheckCharacteristicWroteResponse(characteristic, response, true))
                    return;

                callback?.Invoke(hw, info, response);
            });
        }

        /// <summary>
        /// Passes the callback through unchanged, with no response check and no cleanup of pending
        /// commands.
        /// </summary>
        protected bool WriteCharacteristicRaw(BleCharacteristicInfo characteristic, byte[] data, BleCharacteristicWriteType writeType,
            CharacteristicWroteCallback callback = null)
        {
            if (Debug)
                Log.Debug("[{Device}] Write raw: {Data}", characteristic.ToLogObject(), data.ToHexString());

            return hwInterface.WriteCharacteristic(characteristic, data, writeType, callback);
        }

        protected void UnregisterCharacteristicReadEvent(BleCharacteristicInfo characteristic) =>
            registeredCharacteristicReadEvents.Remove(characteristic.Id);

        /// <summary>
        /// Null or empty discovery data counts as failure, just like an error response. On success
        /// the list is stored before CharacteristicsDiscovered runs, so the subclass can use
        /// Characteristics.
        /// </summary>
        private void CheckCharacteristicDiscoveredResponse(IBleHwInterface hwInterface, BleServiceInfo service, BleResponse<List<BleCharacteristicInfo>> response)
        {
            if (!Equals(service, ServiceInfo))
                return;

            var log = service.ToLogObject();

            if (!response.IsSuccess)
            {
                Log.Once(service, response.Error)?.Warn("[{Device}] Characteristics discovery failed: {ResponseError}", log, response.Error);
                State = ServiceState.Failed;
                return;
            }

            if (response.Data.IsNullOrEmpty())
            {
                Log.Once(service)?.Warn("[{Device}] Characteristics discovery failed: Null or empty data", log);
                State = ServiceState.Failed;
                return;
            }

            characteristics = response.Data;

            if (Debug)
                Log.Debug("[{Device}] Characteristics discovered: {Characteristics}", log, response.Data.Select(info => info.ToLogObject()));

            // The subclass subscribes or reads here. CheckAndSetState then makes the service Ready
            // at once if CheckState already passes.
            CharacteristicsDiscovered(response);
            CheckAndSetState();
        }

        /// <summary>
        /// This method checks whether the response was succesful, has data & the data can be converted into characteristic value struct
        /// If any of this steps fails, returns the corresponding response code
        /// </summary>
        /// <param name="characteristic">The characteristic containing the response</param>
        /// <param name="response">The response</param>
        /// <param name="valueCreator">A method creating the characteristic value struct from the characteristic & raw response data</param>
        /// <param name="value">The characteristic value struct, only if it can be created from response data</param>
        /// <typeparam name="TResponseValue">The type of characteristic value struct</typeparam>
        protected CommandResponseCode CheckCharacteristicResponse<TResponseValue>(BleCharacteristicInfo characteristic, BleResponse<byte[]> response,
            Func<BleCharacteristicInfo, BleResponse<byte[]>, TResponseValue> valueCreator,
            out TResponseValue value) where TResponseValue : BaseCharacteristicValue
        {
            // Ensures value stays null on every failure path before parsing succeeds.
            value = default;

            if (!response.IsSuccess)
            {
                if (Debug)
                    Log.Debug("[{Device}] Read failed: {ResponseError}; {Data}", characteristic.ToLogObject(), response.Error, response.Data?.ToHexString());

                return response.Error.ToDeviceCommandResponseType();
            }

            if (response.Data == null)
            {
                Log.WarnOncePerAppOrDebug(null, Debug, () => $"{characteristic.ToLogObject()} Read failed: null data", characteristic, "Read failed: null data");
                return CommandResponseCode.UnexpectedResult;
            }

            if (Debug)
                Log.Debug("[{Device}] Read: {Data}", characteristic.ToLogObject(), response.Data.ToHexString());

            try
            {
                // The fix may change the response before parsing. Only ArgumentException and
                // IndexOutOfRangeException from parsing are turned into UnexpectedResult, and any
                // other exception reaches the caller.
                BleServiceFix.Fix(fixesToApply, characteristic, response);
                value = valueCreator(characteristic, response);
            }
            catch (ArgumentException ex)
            {
                Log.ErrorOncePerAppOrDebug(ex, Debug, () => $"[{characteristic.ToLogObject()}] Read failed: {CommandResponseCode.UnexpectedResult}, " + response.Data.ToHexString(),
                    characteristic, nameof(CheckCharacteristicResponse), nameof(valueCreator), ex.GetType());

                return CommandResponseCode.UnexpectedResult;
            }
            catch (IndexOutOfRangeException ex)
            {
                Log.ErrorOncePerAppOrDebug(ex, Debug, () => $"[{characteristic.ToLogObject()}] Read failed: {CommandResponseCode.UnexpectedResult}, " + response.Data.ToHexString(),
                    characteristic, nameof(CheckCharacteristicResponse), nameof(valueCreator), ex.GetType());

                return CommandResponseCode.UnexpectedResult;
            }

            // A successfully parsed value can still carry a device-reported failure code, which is
            // logged and returned as is.
            var code = value.ToDeviceCommandResponseCode();

            if (code != CommandResponseCode.Success)
            {
                Log.WarnOncePerAppOrDebug(null, Debug, () => $"[{characteristic.ToLogObject()}] Response code indicate failure: {code}, " +
                                                       "data: " + response.Data.ToHexString(), characteristic, response.Data.ToHexString());
            }

            return code;
        }

        /// <summary>
        /// Only logs, leaving it to the caller to decide whether the failure fails the service.
        /// </summary>
        private static bool CheckCharacteristicSubscribedResponse(BleCharacteristicInfo characteristic, BleResponse response)
        {
            if (response.IsSuccess)
            {
                if (Debug)
                    Log.Debug("[{Device}] Subscribed", characteristic.ToLogObject());
            }
            else
            {
                Log.Warn("[{Device}] Subscription failed: {ResponseError}", characteristic.ToLogObject(), response.Error);
            }

            return response.IsSuccess;
        }

        /// <summary>
        /// With invokeCommandActionOnFailure, a failed write also ends the command pending on that
        /// characteristic. InvokeError tolerates the case where none is pending.
        /// </summary>
        protected bool CheckCharacteristicWroteResponse(BleCharacteristicInfo characteristic, BleResponse<BleCharacteristicWriteType> response, bool invokeCommandActionOnFailure = false)
        {
            if (response.IsSuccess)
            {
                if (Debug)
                    Log.Debug("[{Device}] Characteristic written", characteristic.ToLogObject());
            }
            else
            {
                Log.WarnOnceOrDebug(null, Debug, () => $"[{characteristic.ToLogObject()}]Characteristic write failed: {response.Error}", this, characteristic,
                    "CharacteristicWriteFailed");

                if (invokeCommandActionOnFailure)
                    InvokeError(GetAndRemoveCommand(characteristic), response.Error.ToDeviceCommandResponseType());
            }

            return response.IsSuccess;
        }

        protected void InvokeCharacteristicChanged(BaseCharacteristicValue value) => characteristicChanged?.Call(this, value);

        protected static void InvokeError(CommandWrapper command, CommandResponseCode responseCode) => command?.Command.InvokeAction(responseCode);

        /// <summary>
        /// The command is registered before sending so a response arriving during the send can find
        /// it, as the class rules require.
        /// </summary>
        protected bool ProcessBasicCommand(Command command, BleCharacteristicInfo characteristic, Func<BleCharacteristicInfo, bool> sendFunction)
        {
            AddCommand(characteristic, command);
            return sendFunction(characteristic);
        }

        protected bool ProcessBasicCommand<TBaseParam>(Command command, BleCharacteristicInfo characteristic, Func<TBaseParam> createParamFunction,
            Func<Command, BleCharacteristicInfo, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams
        {
            var param = createParamFunction();
            AddCommand(characteristic, command, param);
            return sendFunction(command, characteristic, param);
        }

        /// <summary>
        /// When the command parameters are not of TCommandParam, only a warning is logged. Nothing
        /// is registered, and the command's action is not invoked.
        /// </summary>
        protected bool ProcessBasicCommand<TCommandParam, TBaseParam>(Command command, BleCharacteristicInfo characteristic, Func<TCommandParam, TBaseParam> createParamFunction,
            Func<Command, BleCharacteristicInfo, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams
        {
            if (command.GetTypedParam(out TCommandParam param))
            {
                var newParam = createParamFunction(param);
                AddCommand(characteristic, command, newParam);
                return sendFunction(command, characteristic, newParam);
            }

            WarnCommandParamMismatch(command, typeof(TCommandParam));
            return false;
        }

        /// <summary>
        /// Runs again from subscription callbacks, since CheckState may only pass after several
        /// characteristics are set up. Once Ready it does nothing.
        /// </summary>
        protected void CheckAndSetState()
        {
            if (State != ServiceState.Ready && CheckState())
                State = ServiceState.Ready;
        }

        /// <summary>
        /// For example, with the default 10 s interval and a last send at 100 s, an equal value at
        /// 105 s returns false and at 111 s returns true. A changed value always returns true.
        /// </summary>
        protected bool NeedsSendResistance<T>(T actual, T newValue) where T : class
        {
            if (actual == null || lastResistanceSend == null)
                return true;

            return Clock.Now - lastResistanceSend > PreventIdleTimeSpan || !Equals(actual, newValue);
        }

        protected bool WriteControlResistance(BleCharacteristicInfo characteristic, byte[] packetData, CharacteristicWroteCallback callback = null) =>
            WriteControlResistance(characteristic, packetData, BleCharacteristicWriteType.WriteWithResponse, callback);

        /// <summary>
        /// The timestamp is updated when the hardware accepts the write, not when the write is
        /// confirmed.
        /// </summary>
        protected bool WriteControlResistance(BleCharacteristicInfo characteristic, byte[] packetData, BleCharacteristicWriteType writeType,
            CharacteristicWroteCallback callback = null)
        {
            var result = WriteCharacteristic(characteristic, packetData, writeType, callback);

            if (result)
                lastResistanceSend = Clock.Now;

            return result;
        }

        protected void WarnCommandParamMismatch(Command command, Type expectedParamType)
        {
            Log.OncePerApp(ServiceInfo.ToLogObject(), command.Type, expectedParamType, Mismatch)?.Warn(
                "[{Device}] Command parameter mismatch: {CommandType} expected {ExpectedParamType} got {CommandParametersType}", ServiceInfo.ToLogObject(), command.Type,
                expectedParamType, command.Parameters.GetType());
        }

        private void WarnFeatureVsDataMismatch(SydenorAttribute attribute) => Log.OncePerApp(ServiceInfo.ToLogObject(), attribute, Mismatch)?.Warn(
            "[{Device}] Attribute mismatch between Feature and Measurement: {Attribute}", ServiceInfo.ToLogObject(), attribute);

        /// <summary>
        /// The dictionary indexer throws for a missing key, so callers check ContainsCommand first.
        /// </summary>
        private CommandWrapper RemoveCommandInternal(BleCharacteristicInfo characteristic)
        {
            var command = commands[characteristic];
            commands.Remove(characteristic);
            return command;
        }

        /// <summary>
        /// Keys are collected first and removed afterwards, because removing them while enumerating
        /// the dictionary would throw. An entry is dropped when
        /// CommandWrapper.CheckInvalidateAndInvoke returns true.
        /// </summary>
        private void InvalidateCommands()
        {
            var keysToInvalidate = new List<BleCharacteristicInfo>();
            foreach (var pair in commands.Where(item => item.Value.CheckInvalidateAndInvoke()))
            {
                if (Debug)
                    Log.Debug("[{Device}] Command expired: {CommandType}", pair.Key.ToLogObject(), pair.Value.Command.Type);

                keysToInvalidate.Add(pair.Key);
            }

            keysToInvalidate.ForEach(ch => commands.Remove(ch));
        }

        /// <summary>
        /// The removal result is ignored, so the success action runs even if no entry was pending.
        /// </summary>
        protected void RemoveAndInvokeCommandSuccess(Command command, BleCharacteristicInfo characteristic)
        {
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeSuccessAction();
        }

        protected void RemoveAndInvokeCommandSuccess<TParamType>(Command command, BleCharacteristicInfo characteristic, TParamType response)
        {
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeSuccessAction(response);
        }

        protected void RemoveAndInvokeCommandFailure(Command command, BleCharacteristicInfo characteristic, CommandResponseCode responseCode)
        {
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeAction(responseCode);
        }

        /// <summary>
        /// Called after the characteristics are stored and before CheckAndSetState.
        /// </summary>
        protected abstract void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response);
        protected abstract BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type);
        /// <summary>
        /// Decides readiness. It is checked on discovery and whenever CheckAndSetState is called,
        /// and a true result makes the service Ready.
        /// </summary>
        protected abstract bool CheckState();
    }
}
