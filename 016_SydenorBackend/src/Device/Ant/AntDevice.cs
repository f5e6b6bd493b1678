using System; // New: Import System namespace for basic system functionalities
using System.Collections.Generic; // New: Import System.Collections.Generic namespace for collections
using System.Linq; // New: Import System.Linq namespace for LINQ queries
using Caliburn.Micro; // New: Import Caliburn.Micro namespace for event aggregation
using Sydenor.Backend.Device.Ant.Extensions; // New: Import extension methods for ANT+ devices
using Sydenor.Backend.Device.Ant.HwInterface; // New: Import interface related to ANT+ hardware
using Sydenor.Backend.Device.Ant.HwInterface.Extensions; // New: Import extension methods for ANT+ hardware
using Sydenor.Backend.Device.Commands; // New: Import command handling for devices
using Sydenor.Backend.Device.Commands.Extensions; // New: Import extension methods for device commands
using Sydenor.Backend.Logging; // New: Import logging utilities
using Sydenor.Backend.Settings; // New: Import application settings
using Sydenor.Backend.Training.Sample; // New: Import training data sampling functionalities
using PeldaRia.Logging;
using PeldaRia.Utils; // New: Import utility functions
using PeldaRia.Utils.Clocks; // New: Import clock utilities for time management
using NLog; // New: Import NLog for logging

namespace Sydenor.Backend.Device.Ant { // New: Define the Sydenor.Backend.Device.Ant namespace

  // Abstract class representing an ANT+ device
  public abstract class AntDevice : BaseDevice { // New: Define the AntDevice class that extends BaseDevice

    /// <summary>
    /// The logger is static, so every ANT device shares it and its debug switch.
    /// </summary>
    private static readonly ILogger Log = SydenorLogger.GetLogger(); // New: Initialize a logger for the AntDevice class
    /// <summary>
    /// A resistance write older than this counts as stale, so NeedsSendResistance repeats it even
    /// when the value has not changed.
    /// </summary>
    private readonly TimeSpan preventIdleTimeSpan = TimeSpan.FromSeconds(3); // New: Define a time span for preventing idle resistance
    private TimeSpan? lastResistanceSend;
    private const string DeviceNotReadyLogOnceKey = "device not ready"; // New: Define a key for logging once when the device is not ready
    private const string CommandNotSupportedLogOnceKey = "command not supported"; // New: Define a key for logging once when a command is not supported

    private static bool Debug { // New: Define a property to check if debugging is enabled
      get {
        return Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter); // New: Check if debug logging is enabled
      }
    }

    /// <summary>
    /// Holds only the latest sample per attribute; each RecordValue overwrites the previous one.
    /// </summary>
    private readonly Dictionary<SydenorAttribute, TrainingSample> values = new Dictionary<SydenorAttribute, TrainingSample>(); // New: Initialize a dictionary to hold training samples by attribute
    private readonly DeviceInfo.DeviceInfoBuilder deviceInfoBuilder; // New: Initialize a device info builder
    private readonly Queue<RequestPageCommandWrapper> pageRequestCommands = new Queue<RequestPageCommandWrapper>(); // New: Initialize a queue for page request commands
    private readonly IAntHwInterface hwInterface; // New: Initialize the ANT+ hardware interface
    private ChannelConfiguration channelConfiguration; // New: Initialize the channel configuration
    private bool receivingData; // New: Flag to indicate if data is being received
    /// <summary>
    /// The page request currently being worked on; it is kept across DataReceived calls until it is
    /// answered or runs out of retries.
    /// </summary>
    private RequestPageCommandWrapper requestCommandProcessed; // New: Store the processed request page command
    protected override DeviceInfo.DeviceInfoBuilder DeviceInfoBuilder => deviceInfoBuilder; // New: Override property to return the device info builder
    private ulong ReceivedMessageCount { get; set; } // New: Property to track the number of received messages

    protected AntChannelId ChannelId { get; } // New: Define a protected property for the ANT channel ID
    protected const int RequiredCommandRetriesCount = 6; // New: Define the number of retries required for commands
    /// <summary>
    /// At most one command may be in flight; CheckDeviceCanSendCommand refuses new commands while
    /// this is set.
    /// </summary>
    private CommandWrapper commandOnAir; // New: Store the command currently being sent

    protected AntDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null)
        : base(info, settings, commandTransformer, messenger) { // New: Constructor for the AntDevice class
      // The address is needed to derive ChannelId, so construction stops here rather than later on
      // a null.
      if (info?.Address == null) { // New: Check if the device info or address is null
        throw new ArgumentNullException("info", "Device info and it's address can not be null when creating ANT device."); // New: Throw an exception if info or address is null
      }
      this.hwInterface = hwInterface ?? throw new ArgumentNullException("hwInterface"); // New: Assign the ANT+ hardware interface and check for null
      // ChannelId is fixed for the life of the device; every incoming response is matched against
      // the channel configuration built from it.
      ChannelId = hwInterface.GetChannelId(info.Address) ?? throw new Exception($"Unable to create channel from {info}"); // New: Get the channel ID from the hardware interface and throw an exception if null
      hwInterface.AntStateChangedEvent += AntStateChanged; // New: Subscribe to the ANT state changed event
      hwInterface.ChannelResponseEvent += ChannelResponse; // New: Subscribe to the channel response event
      // The serial starts out as the device number from the channel id and is replaced once a
      // product information page brings a serial.
      deviceInfoBuilder = new DeviceInfo.DeviceInfoBuilder(DeviceInfo.ToData())
        .WithSerial(ChannelId.DeviceNumber.ToString())
        .WithSupportedCommand(CommandType.RequestAntPage); // New: Initialize the device info builder with serial and supported command
      DeviceInfo = deviceInfoBuilder.Build(); // New: Build the device info
      // Runs after the event subscriptions, so a state change during connecting is not missed; it
      // does nothing unless the hardware is Ready and the device is Disconnected.
      ConnectToChannelIfPossible(); // New: Connect to the ANT+ channel if possible
      if (Debug) { // New: Check if debugging is enabled
        Log.Debug("{ChannelId} device created", ChannelId); // New: Log the creation of the device
      }
    }

    public override TrainingSample CurrentValue(SydenorAttribute attribute) {
      return values.GetValueOrDefault(attribute);
    }

    public override CommandType SupportedCommands => DeviceInfo.SupportedCommands; // New: Override property to return the supported commands


    private void Disconnect() { // New: Define a method to disconnect from the ANT+ channel
      // Released must stay terminal, so this never moves a released device back to Disconnected or
      // releases its channel twice.
      if (!ConnectionStatus.Equals(DeviceConnectionStatus.Disconnected) && !ConnectionStatus.Equals(DeviceConnectionStatus.Released)) { // New: Check if the device is not already disconnected or released
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        hwInterface.ReleaseChannel(channelConfiguration); // New: Release the channel
      }
    }

    /// <summary>
    /// Events are unhooked before Disconnect, so responses arriving during release no longer reach
    /// this device.
    /// </summary>
    protected internal override void Release() { // New: Define the Release method to clean up resources and clear pageRequestCommands
      hwInterface.AntStateChangedEvent -= AntStateChanged; // New: Unsubscribe from the ANT state changed event
      hwInterface.ChannelResponseEvent -= ChannelResponse; // New: Unsubscribe from the channel response event
      pageRequestCommands.Clear(); // New: Clear the page request commands
      requestCommandProcessed = null; // New: Clear the processed request command
      Disconnect(); // New: Disconnect from the ANT+ channel
      base.Release();
    }

    public override DeviceConnectionStatus ConnectionStatus { // New: Override the ConnectionStatus property to handle specific logic
      get => base.ConnectionStatus; // New: Return the base connection status
      protected set {
        if (base.ConnectionStatus.Equals(value)) { // New: Check if the new value is the same as the current connection status
          return;
        }
        // Once released, every later status change is ignored, including callbacks that arrive
        // after release.
        if (base.ConnectionStatus.Equals(DeviceConnectionStatus.Released)) { // New: Check if the device is released
          return;
        }
        base.ConnectionStatus = value; // New: Set the new connection status
        // Any state other than Connected clears receivingData, so the next page request waits
        // until data arrives again.
        if (!value.Equals(DeviceConnectionStatus.Connected)) { // New: Check if the device is not connected
          receivingData = false; // New: Set receiving data to false if not connected
        }
      }
    }

    protected bool CheckDeviceCanSendCommand(Command command) { // New: Define a method to check if the device can send a command
      var type = command.Type; // New: Get the type of the command
      // An expired command on air is dropped first, so a command that timed out does not block
      // this one.
      InvalidateCommand();
      if (!ConnectionStatus.Equals(DeviceConnectionStatus.Connected)) { // New: Check if the device is connected
        // While not yet Connected, only page requests are let through, and only once data has
        // started arriving.
        if (!receivingData || !command.Type.Equals(CommandType.RequestAntPage)) { // New: Check if receiving data and command type is RequestAntPage
          if (Debug) { // New: Check if debugging is enabled
            Log.Once(DeviceNotReadyLogOnceKey, type, channelConfiguration?.ChannelId, ConnectionStatus)?.Debug("Trying to send command {CommandType}, device not ready. Channel: {Channel} State: {ConnectionStatus}", type, channelConfiguration?.ToLogObject(), ConnectionStatus);
          }
          return false; // New: Return false if command cannot be sent
        }
      }

      if (!SupportsCommands(type)) { // New: Check if the command is supported
        if (Debug) { // New: Check if debugging is enabled
          Log.Once(CommandNotSupportedLogOnceKey, type, channelConfiguration?.ChannelId)?.Debug("Trying to send command {Type}, command not supported. Channel: {Channel} Supported commands: {SupportedCommands}", type, channelConfiguration?.ToLogObject(), SupportedCommands.ToEnumerable());
        }
        return false; // New: Return false if command is not supported
      }

      if (commandOnAir != null) { // New: Check if another command is being sent
        if (Debug) { // New: Check if debugging is enabled
          Log.Debug("Trying to send command {Type}, another command is being sent right now. Channel: {Channel}", type, channelConfiguration?.ToLogObject());
        }
        return false; // New: Return false if another command is being sent
      }
      return true; // New: Return true if command can be sent
    }

    protected override bool SendCommandCore(Command command) { // New: Define the SendCommandCore method to send a command


      if (!CheckDeviceCanSendCommand(command)) { // New: Check if the device can send the command
        return false; // New: Return false if command cannot be sent
      }


      // RequestAntPage is the only command handled here; any other command type returns false even
      // after passing the checks.
      return command.Type.Equals(CommandType.RequestAntPage) && SendRequestPage(command); // New: Return true if the command is sent successfully
    }

    protected void RecordValue(SydenorAttribute type, double value) { // New: Define a method to record a value for an attribute
      // An attribute that was not registered is still recorded: it is added to the device info
      // with a one-time warning instead of being dropped.
      if (!SupportedAttributes.Contains(type)) { // New: Check if the attribute is supported
        Log.Once(channelConfiguration, type, nameof(RecordValue))?.Warn("Attribute {Type} not registered to record value. [{Channel}]", type, channelConfiguration); // New: Warn if the attribute is not supported
        DeviceInfo = DeviceInfoBuilder
          .WithAttributes(DeviceInfo.SupportedAttributes.Append(type))
          .WithSourceTypes(DeviceInfo.SupportedSourceTypes)
          .Build(); // New: Rebuild the device info with the new attribute
      }
      var sample = new TrainingSample(type, value, Clock.Now); // New: Create a new training sample
      values[type] = sample; // New: Store the sample
      sampleChanged?.Call(this, sample); // New: Trigger the sample changed event
    }

    protected virtual void ProcessPageValue(BasePageValue pageValue) { // New: Define the ProcessPageValue method to process each page value
      switch (pageValue) {
      case ManufacturerIdentificationPageValue o: // New: Check if the page value is manufacturer identification
        DeviceInfoBuilder
          .WithManufacturer(o.Manufacturer())
          .WithModel(o.Model())
          .WithHwRevision(o.HwRevision());
        DeviceInfo = DeviceInfoBuilder.Build();
        break;
      case ProductInformationPageValue o: // New: Check if the page value is product information
        DeviceInfoBuilder
          .WithSerial(o.SerialNumber.HasValue ? o.SerialNumber.ToString() : "---")
          .WithSwRevision(o.SwRevision);
        DeviceInfo = DeviceInfoBuilder.Build();
        break;
      // This case must follow the specific page cases, because the pattern match takes the first
      // case that fits.
      case BaseAntPlusPageValue o: // New: Check if the page value is a base ANT+ page value
        Log.Once("UnknownAntPlusPage", o.Page, ChannelId.DeviceTypeId)?.Warn("Unknown page: {Page}, {ChannelId}, {Data}", o.Page, ChannelId, pageValue.RawData.ToHexString()); // New: Warn if the ANT+ page is unknown
        break;
      default:
        Log.Warn("Unknown page: {PageRawData}", pageValue.RawData.ToHexString()); // New: Warn if the page value is unknown
        break;
      }
    }

    protected virtual bool CheckConnectedState() { // New: Define the CheckConnectedState method to check connection state
      // By default the device counts as connected as soon as any data arrives; subclasses can
      // require more.
      return receivingData; // New: Return the value of receivingData
    }

    protected bool ProcessBasicCommand<TBaseParam>(Command command, Func<TBaseParam> createParamFunction, Func<Command, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams { // New: Define a generic method to process commands
      TBaseParam param = createParamFunction(); // New: Create the parameter object
      // commandOnAir is set before sending, so the write callback, which clears it, always finds
      // it in place.
      commandOnAir = new CommandWrapper(command, Clock.Now, param); // New: Create a command wrapper
      return sendFunction(command, param); // New: Call the send function with the command and parameter
    }

    protected bool ProcessBasicCommand<TCommandParam, TBaseParam>(Command command, Func<TCommandParam, TBaseParam> createParamFunction, Func<Command, TBaseParam, bool> sendFunction) where TBaseParam : BaseParams { // New: Define a generic method to process commands with parameters
      if (command.GetTypedParam(out TCommandParam param)) { // New: Get the typed parameter from the command
        TBaseParam controlResistanceParam = createParamFunction(param); // New: Create the parameter object
        commandOnAir = new CommandWrapper(command, Clock.Now, controlResistanceParam); // New: Create a command wrapper
        return sendFunction(command, controlResistanceParam); // New: Call the send function with the command and parameter
      } else {
        WarnCommandParamMismatch(command, typeof(TCommandParam));
        return false;
      }
    }

    protected bool NeedsSendResistance<T>(T actual, T newValue) where T : class { // New: Define a method to check if resistance needs to be sent
      // Resistance is resent when nothing has been sent yet, when the last send is more than 3 s
      // old, or when the value changes; a value equal to the last one within 3 s is skipped.
      return actual == null || // New: Check if actual is null
             !lastResistanceSend.HasValue || // New: Check if lastResistanceSend is null
             Clock.Now - lastResistanceSend.Value > preventIdleTimeSpan||
             !actual.Equals(newValue); // New: Check if actual is different from new value
    }

    protected bool WriteControlResistance(byte[] packetData, WriteDataCallback callback = null) {
      return WriteData(packetData, (source, config, success) => {
        if (success) {
          // Only a successful write restarts the 3 s resend interval; a failed write leaves the
          // next call free to resend.
          lastResistanceSend = Clock.Now;
        }

        callback?.Invoke(source, config, success);
      });
    }

    protected void AddPageRequestCommand(RequestPageCommandWrapper cmd) { // New: Define a method to add a page request command to the queue
      pageRequestCommands.Enqueue(cmd); // New: Enqueue the command
    }

    protected CommandWrapper GetAndRemoveCommand() { // New: Define a method to get and remove the command currently being sent
      CommandWrapper wrapper = commandOnAir; // New: Store the command currently being sent
      commandOnAir = null; // New: Clear the command currently being sent
      return wrapper; // New: Return the command wrapper
    }

    protected void RemoveAndInvokeCommandSuccess(Command command) {
      commandOnAir = null;
      command.InvokeSuccessAction();
    }

    protected void RemoveAndInvokeCommandSuccess<TParamType>(Command command, TParamType response) {
      commandOnAir = null;
      command.InvokeSuccessAction(response);
    }

    private bool SendRequestPage(Command command) { // New: Define a method to send a request page command
      if (command.GetTypedParam(out byte[] param)) { // New: Get the byte array parameter from the command
        // The wrapper has no parameters, so a page request is only tracked for expiry and to block
        // other commands.
        commandOnAir = new CommandWrapper(command, Clock.Now, null); // New: Create a command wrapper
        if (Debug) { // New: Check if debugging is enabled
          Log.Debug("Request page: 0x{Page}", param.ToHexString()); // New: Log the page request
        }
        return WriteData(param, (_, __, success) => { // New: Write the data to the ANT+ channel
          if (success) { // New: Check if the write operation was successful
            command.InvokeSuccessAction(); // New: Invoke the success action
          } else {
            command.InvokeAction(CommandResponseCode.OperationFailed);
          }
        });
      }
      WarnCommandParamMismatch(command, typeof(byte[]));
      return false;
    }

    protected bool WriteData(byte[] packetData, WriteDataCallback callback = null) { // New: Define a method to write data to the ANT+ hardware
      return hwInterface.WriteData(channelConfiguration, packetData, (source, channelId, success) => { // New: Write data using the ANT+ hardware interface
        // Any write completion, successful or not, frees the slot for the next command.
        commandOnAir = null; // New: Clear the command currently being sent
        callback?.Invoke(source, channelId, success); // New: Invoke the callback if not null
      });
    }

    private void AntStateChanged(IAntHwInterface sender, AntState state) { // New: Define the AntStateChanged method to handle ANT state changes
      if (Debug) { // New: Check if debugging is enabled
        Log.Debug("ANT state changed: {State}", state); // New: Log the state change
      }
      switch (state) { // New: Switch statement to handle different ANT states
      case AntState.Unavailable: // New: Case for unavailable state
      case AntState.NotReady: // New: Case for not ready state
        Disconnect(); // New: Disconnect from the ANT+ channel
        break;
      case AntState.Ready: // New: Case for ready state
        ConnectToChannelIfPossible(); // New: Connect to the ANT+ channel if possible
        break;
      case AntState.ReadyNoChannelAvailable: // New: Case for ready no channel available
        break;
      default:
        // Unknown hardware states throw from inside the event handler.
        throw new ArgumentOutOfRangeException(nameof(state), state, null); // New: Throw an exception for unknown states
      }
    }


    private void ChannelResponse(IAntHwInterface sender, AntChannelId channelId, AntResponse response) { // New: Define the ChannelResponse method to handle channel responses

      // Responses can arrive before a channel has been connected; without this check the ChannelId
      // comparison would hit a null.
      if (channelConfiguration == null) {
        return;
      }

      if (!channelConfiguration.ChannelId.Equals(channelId)) { // New: Check if the channel ID matches
        return;
      }

      switch (response.ResponseId) { // New: Switch statement to handle different response IDs
      case AntMessageId.ResponseEvent0X40: // New: Case for response event
        AntEventId eventId = response.GetChannelEventCode(); // New: Get the event code from the response

        switch (eventId) { // New: Switch statement to handle different event codes
        case AntEventId.EventRxSearchTimeout0X01: // New: Case for search timeout event
          if (Debug) { // New: Check if debugging is enabled
            Log.Debug("Search Timeout"); // New: Log the search timeout event
          }
          break;
        case AntEventId.EventChannelClosed0X07: // New: Case for channel closed event
          if (Debug) { // New: Check if debugging is enabled
            Log.Debug("Channel Closed"); // New: Log the channel closed event
          }
          Disconnect(); // New: Disconnect from the ANT+ channel
          // A closed channel is released and then reopened at once if the hardware is still Ready.
          ConnectToChannelIfPossible(); // New: Connect to the ANT+ channel if possible
          break;
        case AntEventId.EventRxFailGoToSearch0X08: // New: Case for fail go to search event
          if (Debug) { // New: Check if debugging is enabled
            Log.Debug("Go to Search"); // New: Log the go to search event
          }
          // Losing the signal sets the status back to Connecting without closing the channel,
          // which also clears receivingData.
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
        DataReceived(channelId, response.GetData()); // New: Call DataReceived with channel ID and response data
        break;
      }
    }

    private void DataReceived(AntChannelId channelId, byte[] response) { // New: Define the DataReceived method to handle data received from ANT+ channel
      // This is set before parsing, so even pages that fail to parse count as a sign of life for
      // the connection.
      receivingData = true; // New: Set receivingData to true
      ReceivedMessageCount++; // New: Increment the received message count
      try {
        BasePageValue pageValue = AntPlusPageFactory.ParsePage(channelId.DeviceTypeId, response); // New: Parse the page value
        if (pageValue != null) { // New: Check if the page value is not null
          ProcessPageValue(pageValue); // New: Process the page value
        }
      } catch (ArgumentException e) { // New: Catch any argument exceptions
        // Parse errors are logged once per app for each message, address and manufacturer, so a
        // device sending bad pages does not flood the log.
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
            response.ToHexString()); // New: Warn about the exception
      }
      // Queued requests are only driven by incoming data; with no traffic, retries do not advance.
      ProcessRequestPageCommands(); // New: Process request page commands
      CheckAndSetConnectionStatus(); // New: Check and set the connection status
    }

    private void ProcessRequestPageCommands() { // Process queued page request commands
      RequestPageCommandWrapper cmd;
      // The request in progress is retried before anything new is dequeued; finished or failed
      // requests let the loop move on in the same call.
      while ((cmd = requestCommandProcessed ?? (pageRequestCommands.Any() ? pageRequestCommands.Dequeue() : null)) != null) {
        if (cmd.Processed()) { // Request answered, move on to the next one
          requestCommandProcessed = null;
        } else if (cmd.CheckFailed()) { // No retries left
          cmd.FailAction?.Invoke();
          requestCommandProcessed = null;
        } else {
          // Each pass leaves after one send attempt, so at most one request goes out per received
          // message, and each attempt uses up one retry.
          requestCommandProcessed = cmd;
          InvalidateCommand();
          // If a command is still on air, the retry is not sent and costs nothing.
          if (commandOnAir == null) { // Send only when no other command is in progress
            cmd.Send();
          }
          return;
        }
      }
    }

    private void CheckAndSetConnectionStatus() { // Mark the device connected once it is considered connected
      if (CheckConnectedState()) {
        ConnectionStatus = DeviceConnectionStatus.Connected;
      }
    }

    private void ConnectToChannelIfPossible() { // Open the ANT+ channel when the hardware is ready
      // Only a Disconnected device starts connecting; Connecting, Connected and Released devices
      // are left as they are.
      if (!hwInterface.AntState.Equals(AntState.Ready) || !ConnectionStatus.Equals(DeviceConnectionStatus.Disconnected)) {
        return;
      }
      ConnectionStatus = DeviceConnectionStatus.Connecting;
      channelConfiguration = hwInterface.ConnectChannel(ChannelId, ChannelConnectedAction);
    }

    private void ChannelConnectedAction(IAntHwInterface source, AntChannelId channelId) { // Handle the result of a channel connection
      if (ConnectionStatus.Equals(DeviceConnectionStatus.Released)) {
        return;
      }
      // A null channel id means connecting failed; the status goes back to Disconnected so the
      // retry passes the guard in ConnectToChannelIfPossible.
      if (channelId == null) { // Connection failed, try again
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        ConnectToChannelIfPossible();
        return;
      }
      // A callback for another channel id sets the device to Disconnected without retrying.
      if (!Equals(channelId, ChannelId)) {
        Log.Warn("Wrong {nameof(ChannelConnectedAction)} callback peripheral: {CurrentChannelId}, this: {ExpectedChannelId}", nameof(ChannelConnectedAction), channelId, ChannelId);
        ConnectionStatus = DeviceConnectionStatus.Disconnected;
        return;
      }
      // A successful connect does not set Connected; that happens only once data arrives and
      // CheckConnectedState agrees.
      if (Debug) {
        Log.Debug("{CurrentChannelId} connected: {ExpectedChannelId}", ChannelId, channelId);
      }
    }

    private void WarnCommandParamMismatch(Command command, Type expectedParamType) { // Warn once when a command carries an unexpected parameter type
      // This reads channelConfiguration.ChannelId directly, so it assumes a channel has already
      // been configured.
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
      // CheckInvalidateAndInvoke decides expiry and runs the command's own response; this method
      // only clears the slot.
      if (commandOnAir.CheckInvalidateAndInvoke()) {
        if (Debug) {
          Log.Debug("Command {CommandType} started on {Device} has expired", commandOnAir.Command.Type, nameof(AntDevice));
        }
        commandOnAir = null;
      }
    }

    protected class RequestPageCommandWrapper {
      private readonly AntDevice device; // New: Initialize the ANT+ device
      private readonly Command command; // New: Initialize the command
      private readonly int retriesCount; // New: Initialize the number of retries
      private readonly bool mustBeConnected; // New: Initialize the mustBeConnected flag
      private int retriesLeft; // New: Initialize the number of retries left
      public Func<bool> Processed { get; } // New: Define a property to hold the processed function
      public Action FailAction { get; } // New: Define a property to hold the fail action

      public RequestPageCommandWrapper(AntDevice device, Command command, Func<bool> processed, Action failAction, int retriesCount, bool mustBeConnected=false) { // New: Constructor for RequestPageCommandWrapper class
        this.command = command; // New: Initialize the command
        this.retriesCount = retriesCount; // New: Initialize the number of retries
        this.mustBeConnected = mustBeConnected;
        this.device = device; // New: Initialize the ANT+ device
        Processed = processed; // New: Initialize the processed function
        FailAction = failAction; // New: Initialize the fail action
        retriesLeft = retriesCount; // New: Initialize the number of retries left
      }

      public bool CheckFailed() { // New: Define a method to check if the command has failed
        return retriesLeft <= 0; // New: Check if the number of retries left is less than or equal to zero
      }

      public void Send() { // New: Define a method to send the command
        // A request that must be connected is skipped while the device is not Connected, and the
        // skipped attempt does not use a retry.
        if (mustBeConnected && device.ConnectionStatus != DeviceConnectionStatus.Connected) {
          return;
        }
        // With a retries count of 6, a request is sent at most six times, and CheckFailed turns
        // true after the sixth.
        retriesLeft--; // New: Decrement the number of retries left
        if (Debug) { // New: Check if debugging is enabled
          command.GetTypedParam(out byte[] param); // New: Get the byte array parameter from the command
          // Byte 6 of the request payload is logged as the requested page number.
          Log.Debug("Requesting page {Page} on {ChannelId}, retries left: {RetriesLeft} of {RetriesCount}", param?[6], device.ChannelId, retriesLeft, retriesCount); // New: Log the request
        }
        device.SendCommand(command); // New: Send the command
      }
    }
  }

}
