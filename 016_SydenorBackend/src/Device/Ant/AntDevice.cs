/*
 * Drives one ANT+ peripheral through an IAntHwInterface. The constructor resolves the channel id
 * from the device address, subscribes to hardware state and channel-response events, and tries to
 * open the channel. Each data message on that channel goes through several steps: it is parsed
 * into a page value, it advances the queue of page requests, and it can promote the status to
 * Connected. Outgoing commands go one at a time through commandOnAir, which is cleared by a write
 * callback, by a success helper or when the command expires. After Release, the status setter
 * ignores further changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Ant.HwInterface.Extensions;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Commands.Extensions;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using NLog;

namespace Sydenor.Backend.Device.Ant {

  // Abstract class representing an ANT+ device
  public abstract class AntDevice : BaseDevice {

    private static readonly ILogger Log = SydenorLogger.GetLogger();
    /// <summary>
    /// NeedsSendResistance treats a resistance value as stale after this span, so an unchanged
    /// value is sent again once 3 seconds have passed since the last successful write.
    /// </summary>
    private readonly TimeSpan preventIdleTimeSpan = TimeSpan.FromSeconds(3);
    /// <summary>
    /// Set only in the success callback of WriteControlResistance, and null until the first
    /// successful write.
    /// </summary>
    private TimeSpan? lastResistanceSend;
    private const string DeviceNotReadyLogOnceKey = "device not ready";
    private const string CommandNotSupportedLogOnceKey = "command not supported";

    /// <summary>
    /// Debug logging needs both the logger's debug level and one of the two adapter debug settings.
    /// </summary>
    private static bool Debug {
      get {
        return Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);
      }
    }

    /// <summary>
    /// Holds the latest sample per attribute, overwritten by RecordValue. CurrentValue returns the
    /// dictionary default for an attribute that was never recorded.
    /// </summary>
    private readonly Dictionary<SydenorAttribute, TrainingSample> values = new Dictionary<SydenorAttribute, TrainingSample>();
    private readonly DeviceInfo.DeviceInfoBuilder deviceInfoBuilder;
    /// <summary>
    /// FIFO of page requests. ProcessRequestPageCommands works through them one at a time, driven
    /// by incoming data.
    /// </summary>
    private readonly Queue<RequestPageCommandWrapper> pageRequestCommands = new Queue<RequestPageCommandWrapper>();
    private readonly IAntHwInterface hwInterface;
    private ChannelConfiguration channelConfiguration;
    private bool receivingData;
    /// <summary>
    /// The request currently being retried. It is kept across data messages until it is answered or
    /// runs out of retries.
    /// </summary>
    private RequestPageCommandWrapper requestCommandProcessed;
    protected override DeviceInfo.DeviceInfoBuilder DeviceInfoBuilder => deviceInfoBuilder;
    private ulong ReceivedMessageCount { get; set; }

    protected AntChannelId ChannelId { get; }
    protected const int RequiredCommandRetriesCount = 6;
    /// <summary>
    /// At most one command is in flight. While this is set, CheckDeviceCanSendCommand refuses new
    /// commands.
    /// </summary>
    private CommandWrapper commandOnAir;

    protected AntDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null)
        : base(info, settings, commandTransformer, messenger) {
      // The address is required because the channel id is derived from it.
      if (info?.Address == null) {
        throw new ArgumentNullException("info", "Device info and it's address can not be null when creating ANT device.");
      }
      this.hwInterface = hwInterface ?? throw new ArgumentNullException("hwInterface");
      // A null channel id is turned into an exception, so ChannelId is never null afterwards.
      ChannelId = hwInterface.GetChannelId(info.Address) ?? throw new Exception($"Unable to create channel from {info}");
      hwInterface.AntStateChangedEvent += AntStateChanged;
      hwInterface.ChannelResponseEvent += ChannelResponse;
      // The builder starts from the existing info. The serial defaults to the channel's device
      // number, and RequestAntPage is added to the supported commands.
      deviceInfoBuilder = new DeviceInfo.DeviceInfoBuilder(DeviceInfo.ToData())
        .WithSerial(ChannelId.DeviceNumber.ToString())
        .WithSupportedCommand(CommandType.RequestAntPage);
      DeviceInfo = deviceInfoBuilder.Build();
      // If the hardware is not Ready yet, this does nothing, and AntStateChanged retries once
      // Ready is reported.
      ConnectToChannelIfPossible();
      if (Debug) {
        Log.Debug("{ChannelId} device created", ChannelId);
      }
    }

    public override TrainingSample CurrentValue(SydenorAttribute attribute) {
      return values.GetValueOrDefault(attribute);
    }

    public override CommandType SupportedCommands => DeviceInfo.SupportedCommands;


    /// <summary>
    /// Releases the channel at most once per connection. An already Disconnected or Released status
    /// skips the release.
    /// </summary>
    private void Disconnect() {
      if (!ConnectionStatus.Equals(DeviceConnectionStatus.Disconnected) && !ConnectionStatus.Equals(DeviceConnectionStatus.Released)) {
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        hwInterface.ReleaseChannel(channelConfiguration);
      }
    }

    protected internal override void Release() {
      // Unsubscribing first stops hardware events from reaching the device during teardown.
      // Pending page requests are dropped and never call their fail actions.
      hwInterface.AntStateChangedEvent -= AntStateChanged;
      hwInterface.ChannelResponseEvent -= ChannelResponse;
      pageRequestCommands.Clear();
      requestCommandProcessed = null;
      Disconnect();
      base.Release();
    }

    public override DeviceConnectionStatus ConnectionStatus {
      get => base.ConnectionStatus;
      protected set {
        // Assigning the current status again has no effect.
        if (base.ConnectionStatus.Equals(value)) {
          return;
        }
        // Released is terminal, so later callbacks cannot revive a released device.
        if (base.ConnectionStatus.Equals(DeviceConnectionStatus.Released)) {
          return;
        }
        base.ConnectionStatus = value;
        // Any status other than Connected clears receivingData. The default CheckConnectedState
        // then needs fresh data before the device counts as Connected again.
        if (!value.Equals(DeviceConnectionStatus.Connected)) {
          receivingData = false;
        }
      }
    }

    protected bool CheckDeviceCanSendCommand(Command command) {
      var type = command.Type;
      // An expired commandOnAir is dropped first, so it cannot block this command.
      InvalidateCommand();
      if (!ConnectionStatus.Equals(DeviceConnectionStatus.Connected)) {
        // While the device is not Connected, only RequestAntPage may pass, and only once data is
        // arriving. For example, Connecting with receivingData true lets a page request through,
        // and any other command is refused.
        if (!receivingData || !command.Type.Equals(CommandType.RequestAntPage)) {
          if (Debug) {
            Log.Once(DeviceNotReadyLogOnceKey, type, channelConfiguration?.ChannelId, ConnectionStatus)?.Debug("Trying to send command {CommandType}, device not ready. Channel: {Channel} State: {ConnectionStatus}", type, channelConfiguration?.ToLogObject(), ConnectionStatus);
          }
          return false;
        }
      }

      if (!SupportsCommands(type)) {
        if (Debug) {
          Log.Once(CommandNotSupportedLogOnceKey, type, channelConfiguration?.ChannelId)?.Debug("Trying to send command {Type}, command not supported. Channel: {Channel} Supported commands: {SupportedCommands}", type, channelConfiguration?.ToLogObject(), SupportedCommands.ToEnumerable());
        }
        return false;
      }

      if (commandOnAir != null) {
        if (Debug) {
          Log.Debug("Trying to send command {Type}, another command is being sent right now. Channel: {Channel}", type, channelConfiguration?.ToLogObject());
        }
        return false;
      }
      return true;
    }

    protected override bool SendCommandCore(Command command) {


      // Only RequestAntPage is sent here. Any other type returns false even after passing the
      // checks.
      if (!CheckDeviceCanSendCommand(command)) {
        return false;
      }


      return command.Type.Equals(CommandType.RequestAntPage) && SendRequestPage(command);
    }

    protected void RecordValue(SydenorAttribute type, double value) {
      // An attribute that was not declared is added to the supported attributes, with a logged
      // warning, instead of being rejected. The source types are carried over into the rebuilt
      // info.
      if (!SupportedAttributes.Contains(type)) {
        Log.Once(channelConfiguration, type, nameof(RecordValue))?.Warn("Attribute {Type} not registered to record value. [{Channel}]", type, channelConfiguration);
        DeviceInfo = DeviceInfoBuilder
          .WithAttributes(DeviceInfo.SupportedAttributes.Append(type))
          .WithSourceTypes(DeviceInfo.SupportedSourceTypes)
          .Build();
      }
      // The sample is timestamped with Clock.Now, replaces the previous value and is raised
      // through sampleChanged.
      var sample = new TrainingSample(type, value, Clock.Now);
      values[type] = sample;
      sampleChanged?.Call(this, sample);
    }

    protected virtual void ProcessPageValue(BasePageValue pageValue) {
      switch (pageValue) {
      case ManufacturerIdentificationPageValue o:
        DeviceInfoBuilder
          .WithManufacturer(o.Manufacturer())
          .WithModel(o.Model())
          .WithHwRevision(o.HwRevision());
        DeviceInfo = DeviceInfoBuilder.Build();
        break;
      case ProductInformationPageValue o:
        // A product page overrides the serial set from the device number in the constructor. The
        // serial becomes "---" when the page carries none.
        DeviceInfoBuilder
          .WithSerial(o.SerialNumber.HasValue ? o.SerialNumber.ToString() : "---")
          .WithSwRevision(o.SwRevision);
        DeviceInfo = DeviceInfoBuilder.Build();
        break;
      // Unrecognised ANT+ pages are warned about once per page and device type. Any other page
      // value warns on every message.
      case BaseAntPlusPageValue o:
        Log.Once("UnknownAntPlusPage", o.Page, ChannelId.DeviceTypeId)?.Warn("Unknown page: {Page}, {ChannelId}, {Data}", o.Page, ChannelId, pageValue.RawData.ToHexString());
        break;
      default:
        Log.Warn("Unknown page: {PageRawData}", pageValue.RawData.ToHexString());
        break;
      }
    }

    protected virtual bool CheckConnectedState() {
      // By default, any received data counts as connected.
      return receivingData;
    }

    protected bool ProcessBasicCommand<TBaseParam>(Command command, Func<TBaseParam> createParamFunction, Func<Command, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams {
      TBaseParam param = createParamFunction();
      // commandOnAir is set before sending, so the write callback can clear it and concurrent
      // sends are blocked meanwhile.
      commandOnAir = new CommandWrapper(command, Clock.Now, param);
      return sendFunction(command, param);
    }

    protected bool ProcessBasicCommand<TCommandParam, TBaseParam>(Command command, Func<TCommandParam, TBaseParam> createParamFunction, Func<Command, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams {
      // When the parameter has the wrong type, the method warns and returns false without
      // occupying commandOnAir.
      if (command.GetTypedParam(out TCommandParam param)) {
        TBaseParam controlResistanceParam = createParamFunction(param);
        commandOnAir = new CommandWrapper(command, Clock.Now, controlResistanceParam);
        return sendFunction(command, controlResistanceParam);
      } else {
        WarnCommandParamMismatch(command, typeof(TCommandParam));
        return false;
      }
    }

    protected bool NeedsSendResistance<T>(T actual, T newValue) where T : class {
      // The method returns true for a first value, when nothing has been sent yet, when the last
      // successful send is more than 3 seconds old, or when the value changed. For example, the
      // same value sent 2 s ago gives false, and sent 4 s ago gives true.
      return actual == null ||
             !lastResistanceSend.HasValue ||
             Clock.Now - lastResistanceSend.Value > preventIdleTimeSpan||
             !actual.Equals(newValue);
    }

    protected bool WriteControlResistance(byte[] packetData, WriteDataCallback callback = null) {
      // Only a successful write refreshes lastResistanceSend. A failed write leaves the idle check
      // measured from the last success.
      return WriteData(packetData, (source, config, success) => {
        if (success) {
          lastResistanceSend = Clock.Now;
        }

        callback?.Invoke(source, config, success);
      });
    }

    protected void AddPageRequestCommand(RequestPageCommandWrapper cmd) {
      pageRequestCommands.Enqueue(cmd);
    }

    protected CommandWrapper GetAndRemoveCommand() {
      // Frees the in-flight slot and returns the wrapper, or null if nothing was pending.
      CommandWrapper wrapper = commandOnAir;
      commandOnAir = null;
      return wrapper;
    }

    protected void RemoveAndInvokeCommandSuccess(Command command) {
      // The slot is cleared before the success action runs, so the action can send another command
      // without being refused.
      commandOnAir = null;
      command.InvokeSuccessAction();
    }

    protected void RemoveAndInvokeCommandSuccess<TParamType>(Command command, TParamType response) {
      commandOnAir = null;
      command.InvokeSuccessAction(response);
    }

    private bool SendRequestPage(Command command) {
      // The parameter is the raw packet written as is. The wrapper stores no parameter.
      if (command.GetTypedParam(out byte[] param)) {
        commandOnAir = new CommandWrapper(command, Clock.Now, null);
        if (Debug) {
          Log.Debug("Request page: 0x{Page}", param.ToHexString());
        }
        // WriteData clears commandOnAir before this callback maps the write result onto the
        // command's success or OperationFailed action.
        return WriteData(param, (_, __, success) => {
          if (success) {
            command.InvokeSuccessAction();
          } else {
            command.InvokeAction(CommandResponseCode.OperationFailed);
          }
        });
      }
      WarnCommandParamMismatch(command, typeof(byte[]));
      return false;
    }

    protected bool WriteData(byte[] packetData, WriteDataCallback callback = null) {
      // Every write result, success or failure, clears commandOnAir before the caller's callback
      // runs.
      return hwInterface.WriteData(channelConfiguration, packetData, (source, channelId, success) => {
        commandOnAir = null;
        callback?.Invoke(source, channelId, success);
      });
    }

    private void AntStateChanged(IAntHwInterface sender, AntState state) {
      if (Debug) {
        Log.Debug("ANT state changed: {State}", state);
      }
      // Unavailable and NotReady release the channel. Ready reopens it only if the status is
      // Disconnected. An unrecognised state throws.
      switch (state) {
      case AntState.Unavailable:
      case AntState.NotReady:
        Disconnect();
        break;
      case AntState.Ready:
        ConnectToChannelIfPossible();
        break;
      case AntState.ReadyNoChannelAvailable:
        break;
      default:
        throw new ArgumentOutOfRangeException(nameof(state), state, null);
      }
    }


    private void ChannelResponse(IAntHwInterface sender, AntChannelId channelId, AntResponse response) {

      // Until a channel was requested, every response is ignored.
      if (channelConfiguration == null) {
        return;
      }

      // Responses for other channel ids are ignored.
      if (!channelConfiguration.ChannelId.Equals(channelId)) {
        return;
      }

      switch (response.ResponseId) {
      case AntMessageId.ResponseEvent0X40:
        AntEventId eventId = response.GetChannelEventCode();

        switch (eventId) {
        case AntEventId.EventRxSearchTimeout0X01:
          if (Debug) {
            Log.Debug("Search Timeout");
          }
          break;
        case AntEventId.EventChannelClosed0X07:
          if (Debug) {
            Log.Debug("Channel Closed");
          }
          // Disconnect sets Disconnected, which ConnectToChannelIfPossible requires, so the closed
          // channel is reopened immediately when the hardware is Ready.
          Disconnect();
          ConnectToChannelIfPossible();
          break;
        case AntEventId.EventRxFailGoToSearch0X08:
          if (Debug) {
            Log.Debug("Go to Search");
          }
          // Falling back to Connecting clears receivingData, so the next data message can mark the
          // device Connected again.
          ConnectionStatus = DeviceConnectionStatus.Connecting;
          break;
        }

        break;
      case AntMessageId.ResponseBroadcastData0X4E:
      case AntMessageId.ResponseAcknowledgedData0X4F:
      case AntMessageId.ResponseBurstTransferData0X50:
      case AntMessageId.ResponseExtendedBroadcastData0X5D:
      case AntMessageId.ResponseExtendedAcknowledgedData0X5E:
      case AntMessageId.ResponseExtendedBurstData0X5F:
        // All data message kinds, plain, acknowledged, burst and extended, go to the same page
        // parser.
        DataReceived(channelId, response.GetData());
        break;
      }
    }

    private void DataReceived(AntChannelId channelId, byte[] response) {
      // This is set before the page requests run, because CheckDeviceCanSendCommand lets
      // RequestAntPage through only while data is arriving.
      receivingData = true;
      ReceivedMessageCount++;
      try {
        BasePageValue pageValue = AntPlusPageFactory.ParsePage(channelId.DeviceTypeId, response);
        if (pageValue != null) {
          ProcessPageValue(pageValue);
        }
      } catch (ArgumentException e) {
        Log.OncePerApp(
            "AntPlusPageFactory",
            e.Message,
            DeviceInfo.Address,
            DeviceInfo.Manufacturer)?.Warn(
            e,
            "Device {DeviceAddress}, {Manufacturer}: {Message}, {Data}",
            DeviceInfo.Address,
            DeviceInfo.Manufacturer,
            e.Message,
            response.ToHexString());
      }
      ProcessRequestPageCommands();
      CheckAndSetConnectionStatus();
    }

    private void ProcessRequestPageCommands() { // Process queued page request commands
      RequestPageCommandWrapper cmd;
      // The request already being retried goes first, then queued ones. The method returns after
      // at most one send, so each data message triggers at most one request.
      while ((cmd = requestCommandProcessed ?? (pageRequestCommands.Any() ? pageRequestCommands.Dequeue() : null)) != null) {
        // Example with 6 retries: each unanswered pass sends once and decrements retriesLeft.
        // After the sixth send, the next unanswered pass finds CheckFailed true, calls FailAction
        // and moves on to the next queued request.
        if (cmd.Processed()) { // Request answered, move on to the next one
          requestCommandProcessed = null;
        } else if (cmd.CheckFailed()) { // No retries left
          cmd.FailAction?.Invoke();
          requestCommandProcessed = null;
        } else {
          requestCommandProcessed = cmd;
          // Passes skipped because another command is busy or because mustBeConnected is set do
          // not use a retry.
          InvalidateCommand();
          if (commandOnAir == null) { // Send only when no other command is in progress
            cmd.Send();
          }
          return;
        }
      }
    }

    private void CheckAndSetConnectionStatus() { // Mark the device connected once it is considered connected
      // The status is only ever promoted here, never lowered.
      if (CheckConnectedState()) {
        ConnectionStatus = DeviceConnectionStatus.Connected;
      }
    }

    private void ConnectToChannelIfPossible() { // Open the ANT+ channel when the hardware is ready
      // The method does nothing unless the hardware is Ready and the status is Disconnected. This
      // keeps Connecting, Connected and Released devices from opening a second channel.
      if (!hwInterface.AntState.Equals(AntState.Ready) || !ConnectionStatus.Equals(DeviceConnectionStatus.Disconnected)) {
        return;
      }
      // Connecting is set before ConnectChannel, so a re-entrant call returns early. The returned
      // configuration replaces the previous one.
      ConnectionStatus = DeviceConnectionStatus.Connecting;
      channelConfiguration = hwInterface.ConnectChannel(ChannelId, ChannelConnectedAction);
    }

    private void ChannelConnectedAction(IAntHwInterface source, AntChannelId channelId) { // Handle the result of a channel connection
      if (ConnectionStatus.Equals(DeviceConnectionStatus.Released)) {
        return;
      }
      // A null channel id means the open failed. The status goes back to Disconnected so the
      // immediate retry passes the guard in ConnectToChannelIfPossible.
      if (channelId == null) { // Connection failed, try again
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        ConnectToChannelIfPossible();
        return;
      }
      // A callback for another channel leaves the device Disconnected without retrying.
      if (!Equals(channelId, ChannelId)) {
        Log.Warn("Wrong {nameof(ChannelConnectedAction)} callback peripheral: {CurrentChannelId}, this: {ExpectedChannelId}", nameof(ChannelConnectedAction), channelId, ChannelId);
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        return;
      }
      // A successful open does not set Connected. That waits for data through
      // CheckAndSetConnectionStatus.
      if (Debug) {
        Log.Debug("{CurrentChannelId} connected: {ExpectedChannelId}", ChannelId, channelId);
      }
    }

    private void WarnCommandParamMismatch(Command command, Type expectedParamType) { // Warn once when a command carries an unexpected parameter type
      Log.OncePerApp(channelConfiguration.ChannelId, command.Type, expectedParamType, "mismatch")?.Warn(
          "Command {CommandType} parameter type mismatch, expected {ExpectedParamType} got {CommandParametersType} [{Channel}]",
          command.Type,
          expectedParamType,
          command.Parameters.GetType(),
          channelConfiguration.ToLogObject());
    }

    private void InvalidateCommand() { // Drop the command on air once it has expired
      if (commandOnAir == null) {
        return;
      }
      // When the wrapper reports expiry, it has already run its own handling, and the slot is
      // freed for the next command.
      if (commandOnAir.CheckInvalidateAndInvoke()) {
        if (Debug) {
          Log.Debug("Command {CommandType} started on {Device} has expired", commandOnAir.Command.Type, nameof(AntDevice));
        }
        commandOnAir = null;
      }
    }

    /// <summary>
    /// Tracks retries for one page request. The caller's Processed function decides whether the
    /// answer has arrived, and FailAction runs when retries are exhausted.
    /// </summary>
    protected class RequestPageCommandWrapper {
      private readonly AntDevice device;
      private readonly Command command;
      private readonly int retriesCount;
      private readonly bool mustBeConnected;
      private int retriesLeft;
      public Func<bool> Processed { get; }
      public Action FailAction { get; }

      public RequestPageCommandWrapper(AntDevice device, Command command, Func<bool> processed, Action failAction, int retriesCount, bool mustBeConnected=false) {
        this.command = command;
        this.retriesCount = retriesCount;
        this.mustBeConnected = mustBeConnected;
        this.device = device;
        Processed = processed;
        FailAction = failAction;
        retriesLeft = retriesCount;
      }

      public bool CheckFailed() {
        return retriesLeft <= 0;
      }

      public void Send() {
        // With mustBeConnected set, the request waits for Connected and does not use a retry
        // meanwhile.
        if (mustBeConnected && device.ConnectionStatus != DeviceConnectionStatus.Connected) {
          return;
        }
        // A retry is used before sending, so a send refused by CheckDeviceCanSendCommand still
        // counts.
        retriesLeft--;
        if (Debug) {
          command.GetTypedParam(out byte[] param);
          Log.Debug("Requesting page {Page} on {ChannelId}, retries left: {RetriesLeft} of {RetriesCount}", param?[6], device.ChannelId, retriesLeft, retriesCount);
        }
        device.SendCommand(command);
      }
    }
  }

}
