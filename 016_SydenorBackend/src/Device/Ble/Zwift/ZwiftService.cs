/*
 * Runs one Zwift-protocol BLE service for a trainer or remote control. It subscribes to the Tx and
 * Async characteristics and writes a RideOn handshake to Rx, retrying when a write fails or no
 * response arrives. Once control is granted, it reads device info and capabilities, then chains
 * page reads one at a time. Commands from SendCommand become ZP SET packets, held in a pending-set
 * container keyed by message id and confirmed by a SET_RESPONSE echo or a page read-back. Incoming
 * notifications are decrypted for encrypting device types, dispatched by opcode and loaded into a
 * shared TrainerData, which drives power and cadence recording, gear publishing and capability
 * checks. Timers guard the handshake, the capabilities read and each page read, and ResetSession
 * cancels them all on lost control or release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Google.Protobuf;
using NLog;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Ble.Zwift.Characteristics;
using Sydenor.Backend.Device.Ble.Zwift.Crypto;
using Sydenor.Backend.Device.Ble.Zwift.Zp;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using ZDO = Sydenor.Backend.Device.Ble.Zwift.Zp.DO;

namespace Sydenor.Backend.Device.Ble.Zwift
{
  /// <summary>
  /// Holds all per-session protocol state (handshake flags, control grant, read queue, pending
  /// sets, trainer data) for one BLE service; ResetSession clears the in-flight parts of it.
  /// </summary>
  public class ZwiftService : BleService
  {
    private static ILogger Log { get; } = SydenorLogger.GetLogger();
    
    /// <summary>
    /// A successful RideOn write resets the failure count to zero. With a limit of 3, the first two
    /// failures each schedule a retry and the third puts the service into Failed.
    /// </summary>
    private const int MaxConsecutiveWriteFailures = 3;
    /// <summary>
    /// Counts RideOn writes since the last non-retransmitted one. The response-timeout handler
    /// fails the service once this many writes went unanswered.
    /// </summary>
    private const int MaxRideOnTransmissions = 5;

    // Sent by some devices, not part of the Opcode enum.
    private const Zp.Opcode CyclingResistanceTrainerStatusNotif = (Zp.Opcode) 55;

    /// <summary>
    /// Set after a gear ratio SET is written, so the next async notification triggers a gear read
    /// even inside the 15-second validity window.
    /// </summary>
    private bool requestCurrentGearRatio;
    /// <summary>
    /// Lets a mismatched SET echo be logged at Warn only the first time; later mismatches are
    /// logged at Debug and only when debug logging is on. Release clears it.
    /// </summary>
    private bool setMismatchLogged;

    // The gear count last published, used to skip redundant GearChanged publishes.
    private int? lastPublishedGearCount;

    /// <summary>
    /// Receives commanded ratios through CommandDispatched and device-reported ratios through
    /// DeviceReported, from trainer config pages and from SET echoes.
    /// </summary>
    private readonly GearRatioConfirmation gearConfirmation;

    // The data object currently being read back, null when idle.
    private ZDO? readInProgress;
    

    /// <summary>
    /// Target of every handshake, GET, SET and auth write. It stays null until
    /// CharacteristicsDiscovered finds Rx, and CheckState requires it.
    /// </summary>
    private BleCharacteristicInfo zwiftRxCharacteristic;
    /// <summary>
    /// Set by the Async subscription callback; CheckState needs it, so a device without an Async
    /// characteristic never reaches a ready state.
    /// </summary>
    private bool zwiftAsyncSubscribed;
    private bool zwiftTxSubscribed;

    /// <summary>
    /// Set once a RideOn response or implicit async traffic completes the handshake. A LostControl
    /// clears it only when the session does not stay open.
    /// </summary>
    private bool handShakeCompleted;
    /// <summary>
    /// True between a successful RideOn write and its answer. While true, only retransmissions may
    /// write another RideOn.
    /// </summary>
    private bool handShakeStarted;
    /// <summary>
    /// Gates SendCommand and SET_RESPONSE handling. ProcessHandshakeComplete sets it and
    /// HandleLostControl clears it.
    /// </summary>
    private bool controlGranted;

    /// <summary>
    /// Outstanding SETs keyed by message id. ShouldSend consults it to suppress a repeat of an
    /// unanswered SET, and SET_RESPONSE removes the matching entry.
    /// </summary>
    private readonly SetContainer pendingSets = new SetContainer();

    /// <summary>
    /// Provides the message id each params object carries; a SET_RESPONSE is matched by that id
    /// truncated to a byte.
    /// </summary>
    private readonly IMsgIdGenerator msgIdGenerator = new MsgIdGenerator();

    /// <summary>
    /// Single store for everything the device reports (live values, config, gearing, capabilities,
    /// device info). NeedsUpdate compares new SETs against it.
    /// </summary>
    private readonly TrainerData trainerData = new TrainerData();
    
    // ServerProtocolVersion comes from the RideOn response
    // ServerProtocolVersion is null when device does not include version
    public Version ServerProtocolVersion
    {
      // Backed by trainerData rather than a field of this class.
      get => trainerData.ServerProtocolVersion;
      private set => trainerData.ServerProtocolVersion = value;
    }
    
    /// <summary>
    /// True when the handshake was assumed from async traffic instead of a RideOn response. A fresh
    /// RideOn write resets it unless it preserves known protocol info.
    /// </summary>
    public bool ImplicitHandshake { get; private set; }
    
    /// <summary>
    /// Recomputed on each access from the server version negotiated against
    /// ClientMaxProtocolVersion. SET handling, DATA_CHANGE handling and the gear-index path all
    /// branch on the result.
    /// </summary>
    private ZwiftProtocolVersion ProtocolVersion =>
        ServerProtocolVersion.FromVersion().Negotiate(ClientMaxProtocolVersion);

    public ZwiftControllerInputConfigValue ControllerInputConfig { get; private set; }

    /// <summary>
    /// Created only for device types that require encryption, so RequireEncryption is simply a null
    /// check on zwiftCrypto.
    /// </summary>
    private readonly LocalKeyProvider localKeyProvider;
    private readonly ZwiftCrypto zwiftCrypto;
    private readonly BleCharacteristicWriteType writeType;

    /// <summary>
    /// The unwrapped RideOn body chosen by device type. For encrypting types,
    /// ZwiftTxCharacteristicSubscribed wraps it with the local key before sending.
    /// </summary>
    private readonly byte[] rideOnMessageData;
    /// <summary>
    /// Clock time of the last gear read request. Starting at zero, the first async notification
    /// after the clock passes 15 s triggers a read.
    /// </summary>
    private TimeSpan lastGetGearRatioRequestTimestamp = TimeSpan.Zero;
    private readonly IEventAggregator messenger;
    private readonly IFeatureFlagManager featureFlagManager;
    /// <summary>
    /// Guards against overlapping handshake writes. It is set before the write and cleared in the
    /// write callback, or right away when the write call returns false.
    /// </summary>
    private bool handShakeBleCharacteristicWriteInProgress;

    /// <summary>
    /// Serves both as the RideOn response timeout and as the write-retry delay.
    /// AttemptHandshakeWrite cancels a pending one before writing, because the write schedules its
    /// own.
    /// </summary>
    private readonly ScheduledCallback handshakeTimer;
    /// <summary>
    /// Bounds the wait for device info (plus, for remote controls, the controller input config) to
    /// 3 s. OnCapabilitiesReadComplete cancels it.
    /// </summary>
    private readonly ScheduledCallback capabilitiesReadTimer;
    /// <summary>
    /// Bounds each queued page read to DataObjectResponseTimeout, so one unanswered GET cannot
    /// stall the read queue.
    /// </summary>
    private readonly ScheduledCallback dataObjectReadTimer;
    /// <summary>
    /// Set once by OnCapabilitiesReadComplete and not cleared by ResetSession. After a control
    /// regain, device info is requested again but the completion step returns early.
    /// </summary>
    private bool capabilitiesRead;

    // These reads form one chain — each GET_RESPONSE advances the queue.
    private readonly Queue<ZDO> postHandshakeReads = new Queue<ZDO>();

    // Past this window the gear ratio read is repeated.
    private readonly TimeSpan gearRatioValidityTimeSpan = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Time allowed per queued page read before DrainReads moves on to the next page.
    /// </summary>
    private static readonly TimeSpan DataObjectResponseTimeout = TimeSpan.FromSeconds(2);

    /// <summary>
    /// Zero indexes and ratio 0.0 at start. PublishGearChange compares each new gear with this
    /// value to skip unchanged gears.
    /// </summary>
    private VirtualGear currentGear = VirtualGear.WithIndexes(0, 0, 0.0);
    /// <summary>
    /// Delay before a failed RideOn write is retried.
    /// </summary>
    private readonly TimeSpan handShakeRetryDelay = TimeSpan.FromMilliseconds(500);
    /// <summary>
    /// Consecutive handshake write failures. It is checked against MaxConsecutiveWriteFailures and
    /// reset on any successful RideOn write.
    /// </summary>
    private int consecutiveWriteFailures;

    /// <summary>
    /// How long one RideOn may go unanswered before OnRideOnResponseTimeout re-sends it or gives
    /// up.
    /// </summary>
    private static readonly TimeSpan RideOnResponseTimeout = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Counts RideOn writes in the current handshake attempt. A non-retransmitted successful write
    /// resets it to 0 and then counts itself, giving 1.
    /// </summary>
    private int rideOnTransmissionCount;

    /// <summary>
    /// Non-encrypting device types get a RideOn built from two fixed bytes. Remote-control types
    /// advertise the remote-control source and the auth-response command. Other types advertise
    /// power and ZwiftDeviceService, plus the remote-control source when alsoRemoteControl is set.
    /// </summary>
    internal ZwiftService(
        ZwiftDeviceType deviceType,
        BleServiceInfo service,
        IEventAggregator messenger,
        IDeviceEnvironment settings,
        IBleHwInterface hwInterface,
        ServiceStateChanged serviceStateChanged,
        ServiceCapabilitiesUpdated serviceCapabilitiesUpdated,
        BleCharacteristicWriteType writeType = BleCharacteristicWriteType.WriteWithoutResponse,
        bool alsoRemoteControl = false,
        IFeatureFlagManager featureFlagManager = null)
        : base(service, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
    {
      // The log-object lambdas read ServiceInfo each time they run, not once here.
      this.handshakeTimer = new ScheduledCallback("ZP handshake", () => ServiceInfo.ToLogObject());
      this.capabilitiesReadTimer = new ScheduledCallback("ZP capabilities read", () => ServiceInfo.ToLogObject());
      this.dataObjectReadTimer = new ScheduledCallback("ZP data object read", () => ServiceInfo.ToLogObject());
      this.gearConfirmation = new GearRatioConfirmation(
          "ZP gear confirm", () => ServiceInfo.ToLogObject(), TimeSpan.FromSeconds(2), messenger);
      DeviceType = deviceType;
      this.writeType = writeType;
      // Throws when messenger is null; gear publishing and auth-challenge publishing depend on it.
      this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
      this.featureFlagManager = featureFlagManager;
      // The legacy RideOn is used for encrypting types, and the same test decides below whether
      // crypto objects exist.
      rideOnMessageData = deviceType.RequiresEncryption()
          ? ZwiftPacketFactory.GetLegacyProtocolRideOn()
          : ZwiftPacketFactory.GetRideOnMessage((byte) 2, (byte) 1);
      if (deviceType.RequiresEncryption())
      {
        localKeyProvider = new LocalKeyProvider();
        zwiftCrypto = new ZwiftCrypto(localKeyProvider);
      }
      // IsRemoteControl later reads the RemoteControl flag from SupportedSourceTypes, so the flags
      // added here decide whether gear reads run and whether the controller input config page is
      // fetched.
      if (deviceType.IsRemoteControlDevice())
      {
        CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.RemoteControl);
        AddSupportedCommand(CommandType.SetAuthChallengeResponse);
      }
      else
      {
        CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower);
        AddSupportedCommand(CommandType.ZwiftDeviceService);
        if (alsoRemoteControl)
        {
          CheckAndAddCapabilities(SydenorAttribute.None, DeviceSourceType.RemoteControl);
        }
      }

    }

    /// <summary>
    /// Checked in CharacteristicsDiscovered; an undefined enum value fails the service before any
    /// subscription.
    /// </summary>
    private ZwiftDeviceType DeviceType { get; }

    /// <summary>
    /// True only when NLog debug is enabled and the BLE Zwift debug switch in AppConfig is on. It
    /// also forces the device log level to Debug in SetLogLevel.
    /// </summary>
    private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleZwift;

    /// <summary>
    /// True whenever the RemoteControl source flag was added, including a trainer constructed with
    /// alsoRemoteControl.
    /// </summary>
    private bool IsRemoteControl => SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl);

    // True when the device supports manual virtual shifting (client) and not remote gear shifting (server).
    private bool SupportsRatioGearing
    {
      get
      {
        // Reads the turbo trainer capabilities from the last device info page loaded into
        // trainerData.
        var capabilities = trainerData.CapabilitiesFor(Zp.DeviceType.CyclingTurboTrainer);
        if (capabilities == null) // Capabilities are not yet loaded, assume support for command-aware devices
        {
          return SupportsCommands(CommandType.SetTargetGear);
        }

        // Once capabilities are known, a trainer that reports both client and server virtual
        // shifting is rejected. Client true with server false is accepted; any other combination
        // is rejected.
        return capabilities.TrainerSupportsVirtualShiftingClient &&
               !capabilities.TrainerSupportsVirtualShiftingServer;
      }
    }

    // Gear indexes are used only when device does not support client-side virtual shifting and supports server-side virtual shifting
    private bool SupportsGearIndexShifting =>
        ProtocolVersion >= ZwiftProtocolVersion.V2_1 &&
        trainerData.CapabilitiesFor(Zp.DeviceType.CyclingTurboTrainer) is { TrainerSupportsVirtualShiftingServer: true, TrainerSupportsVirtualShiftingClient: false };

    /// <summary>
    /// Derived from zwiftCrypto, which exists only for encrypting device types.
    /// </summary>
    private bool RequireEncryption => zwiftCrypto != null;

    /// <summary>
    /// Built when Tx is subscribed and reused by HandleLostControl. Control can only be granted
    /// after it has been built.
    /// </summary>
    private byte[] handshakeMessageData;

    /// <summary>
    /// Ready requires both notification subscriptions, a discovered Rx, a completed handshake and a
    /// finished capabilities read. controlGranted is not part of it, so a session that stays open
    /// keeps the state after LostControl.
    /// </summary>
    protected override bool CheckState()
    {
      return zwiftAsyncSubscribed
             && zwiftTxSubscribed
             && zwiftRxCharacteristic != null
             && handShakeCompleted
             && capabilitiesRead;
    }

    /// <summary>
    /// When control is not granted it returns false without invoking the command's callback. Every
    /// other failure path below reports through InvokeAction as well as the return value.
    /// </summary>
    public override bool SendCommand(Command command)
    {
      // The session's handler owns the wire while control is lost.
      if (!controlGranted)
      {
        return false;
      }

      // A null characteristic means the base class found no route for this command, and the caller
      // is told OperationFailed.
      var characteristic = CheckServiceCanSendCommand(command);
      if (characteristic == null)
      {
        command.InvokeAction(CommandResponseCode.OperationFailed);
        return false;
      }

      // Each SET case first asks ShouldSend. When the device already reports the value or an
      // identical SET is pending, the command succeeds without any write.
      switch (command.Type)
      {
        case CommandType.SetTargetPower:
        {
          if (!command.GetTypedParam(out int power))
          {
            WarnCommandParamMismatch(command, typeof(int));
            command.InvokeAction(CommandResponseCode.OperationFailed);
            return false;
          }
          // The target power is wrapped with the negotiated protocol version and a fresh message
          // id.
          var powerParams = new PowerParams(power, ProtocolVersion, msgIdGenerator);
          if (!ShouldSend(powerParams))
          {
            command.InvokeSuccessAction();
            return true;
          }
          return SendZpSet(command, characteristic, powerParams);
        }
        case CommandType.SetSimParameters:
          if (!command.GetTypedParam(out SimModeParameters simParams))
          {
            WarnCommandParamMismatch(command, typeof(SimModeParameters));
            command.InvokeAction(CommandResponseCode.OperationFailed);
            return false;
          }
          // Weight comes from settings, not from the command, and is checked separately from the
          // simulation parameters.
          var weightParams = new SystemWeightParams(settings, ProtocolVersion, msgIdGenerator);
          var sendWeight = ShouldSend(weightParams);
          var simZpParams = new SimParams(simParams, settings, ProtocolVersion, msgIdGenerator);
          var sendSim = ShouldSend(simZpParams);
          // Neither value differs from what the device reports, so the command completes without
          // writing.
          if (!sendWeight && !sendSim)
          {
            command.InvokeSuccessAction();
            return true;
          }
          if (sendWeight)
          {
            // With both to send, the weight SET goes first and the sim SET is written from its
            // callback, whose default path then completes the command. A failed weight write
            // completes it with the error and skips the sim SET. The return value reflects only
            // the weight write call.
            return SendZpSet(command, characteristic, weightParams, writeResponse =>
            {
              if (!writeResponse.IsSuccess)
              {
                command.InvokeAction(writeResponse.Error.ToDeviceCommandResponseType());
                return;
              }
              if (sendSim)
              {
                SendZpSet(command, characteristic, simZpParams);
              }
              else
              {
                command.InvokeSuccessAction();
              }
            });
          }
          // Only the sim parameters differ, so they are sent alone with the default completion.
          return SendZpSet(command, characteristic, simZpParams);
        case CommandType.SetSystemWeight:
        {
          // Weight values come from settings, so the command parameter is not read.
          var zpParams = new SystemWeightParams(settings, ProtocolVersion, msgIdGenerator);
          if (!ShouldSend(zpParams))
          {
            command.InvokeSuccessAction();
            return true;
          }
          return SendZpSet(command, characteristic, zpParams);
        }
        // Sent as a target ratio of 0.0 through the same path as SetTargetGear, so it is also
        // answered NotSupported when ratio gearing is not supported.
        case CommandType.DisableVirtualGear:
          return SendTargetGearRatio(command, characteristic, 0.0);
        case CommandType.SetTargetGear:
          if (!command.GetTypedParam(out TargetGearParameter gearParameter))
          {
            WarnCommandParamMismatch(command, typeof(TargetGearParameter));
            command.InvokeAction(CommandResponseCode.OperationFailed);
            return false;
          }
          return SendTargetGearRatio(command, characteristic, gearParameter.GearRatio);
        // The command is parked on Rx and returns true at once. ResolvePendingGearCommand or
        // FailPendingGearRead completes it when the gear page answer arrives.
        case CommandType.GetCurrentGear:
          AddCommand(characteristic, command);
          SendGetGearRatio();
          return true;
        case CommandType.SetAuthChallengeResponse:
          // The byte-array parameter is converted to response params and handed to
          // SendAuthChallengeResponse.
          var authResponseSent = ProcessBasicCommand<byte[], AuthenticationChallengeResponseParams>(
            command,
              characteristic,
              commandParamValue => new AuthenticationChallengeResponseParams(commandParamValue),
              SendAuthChallengeResponse);
          // On failure, the registered command for this type is taken if one exists so its
          // callback runs. Otherwise the given command is answered directly.
          if (!authResponseSent)
          {
            command = GetAndRemoveCommand(characteristic, command.Type)?.Command ?? command;
            command.InvokeAction(CommandResponseCode.OperationFailed);
          }
          return authResponseSent;
        default:
          // Any other command type is left to the base service.
          return base.SendCommand(command);
      }
    }

    /// <summary>
    /// Uses HasFlag, so any flag value that contains one of these bits also routes to Rx.
    /// Everything else gets null, which makes SendCommand fail the command.
    /// </summary>
    protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
    {
      if (type.HasFlag(CommandType.SetSimParameters) || type.HasFlag(CommandType.SetTargetGear) ||
          type.HasFlag(CommandType.GetCurrentGear) || type.HasFlag(CommandType.SetTargetPower) ||
          type.HasFlag(CommandType.SetResistanceControlType) || type.HasFlag(CommandType.SetAuthChallengeResponse) ||
          type.HasFlag(CommandType.DisableVirtualGear))
      {
        return zwiftRxCharacteristic;
      }

      return null;
    }

    /// <summary>
    /// Both Tx and Rx must exist and the device type must be a defined value, otherwise the service
    /// fails. Async is optional here, but CheckState still needs it subscribed.
    /// </summary>
    protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
    {
      if (!response.Data.Any(ch => ch.MatchGuid(BleApi.Characteristics.ZwiftTx))
          || !response.Data.Any(ch => ch.MatchGuid(BleApi.Characteristics.ZwiftRx))
          || ! EnumUtils<ZwiftDeviceType>.IsDefined(DeviceType))
      {
        State = ServiceState.Failed;
        return;
      }

      // Rx is only written, never subscribed, so it is stored for later writes.
      zwiftRxCharacteristic = response.Data.First(ch => ch.MatchGuid(BleApi.Characteristics.ZwiftRx));
      response.Data.ForEach(characteristic =>
      {
          if (characteristic.MatchGuid(BleApi.Characteristics.ZwiftAsync))
          {
            // The Async subscription only sets a flag. The handshake starts from the Tx
            // subscription callback, whichever subscription completes first.
            SubscribeCharacteristic(characteristic, ZwiftAsyncCharacteristicSubscribed, ZwiftAsyncCharacteristicChanged, true);
          }
          else if (characteristic.MatchGuid(BleApi.Characteristics.ZwiftTx))
          {
            SubscribeCharacteristic(characteristic, ZwiftTxCharacteristicSubscribed, ZwiftTxCharacteristicChanged, true);
          }
      });
    }

    private void ZwiftAsyncCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
    {
      zwiftAsyncSubscribed = true;
    }

    /// <summary>
    /// The handshake begins here because the RideOn response arrives on Tx, so Tx must be
    /// subscribed before the RideOn is written.
    /// </summary>
    private void ZwiftTxCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
    {
      zwiftTxSubscribed = true;
      // Encrypting devices get the stored body wrapped with the local public key, and others get
      // the stored body as is.
      handshakeMessageData = RequireEncryption 
          ? ZwiftPacketFactory.GetRideOnMessage(localKeyProvider, rideOnMessageData)
          :rideOnMessageData;
      if (Debug)
      {
        Log.Debug("Write ZwiftRX characteristic - Handshake RideOn message: {Data}",
            handshakeMessageData.ToHexString().Replace("-", ""));
      }
      AttemptHandshakeWrite(handshakeMessageData);
    }

    /// <summary>
    /// Writes the RideOn unless the service failed, a write is in flight, control is held or a
    /// non-retransmitted handshake is already underway. preserveKnownProtocolInfo keeps the server
    /// version and implicit flag across a lost-control re-send.
    /// </summary>
    private void AttemptHandshakeWrite(byte[] handshakeMessageData, bool isRetransmission = false, bool preserveKnownProtocolInfo = false)
    {
      if (State == ServiceState.Failed)
      { 
        return;
      }

      if (handShakeBleCharacteristicWriteInProgress)
      {
        Log.Warn("Attempted to write Handshake data to Zwift RX characteristic while a previous write is still in progress [{Device}]", ServiceInfo.ToLogObject());
        return;
      }
      // Retransmissions are allowed while handShakeStarted is true, because only the timeout path
      // sends them.
      if (controlGranted || (handShakeStarted && !isRetransmission))
      {
        Log.Warn("Attempted to write Handshake data to Zwift RX characteristic while control is already granted or a handshake is already in progress [{Device}]", ServiceInfo.ToLogObject());
        return;
      }
      // A retry or response timer still pending would otherwise fire alongside the timer this
      // write schedules.
      if (handshakeTimer.IsScheduled)
      {
        Log.Warn("Attempted to write Handshake data to Zwift RX characteristic while a handshake timer is already scheduled. Canceling it before writing [{Device}]", ServiceInfo.ToLogObject());
        handshakeTimer.Cancel();
      }

      // Set before the write so a second attempt during the write is rejected by the check above.
      handShakeBleCharacteristicWriteInProgress = true;
      var wroteOk = WriteCharacteristicRaw(zwiftRxCharacteristic, handshakeMessageData, writeType, (_, __, writeResponse) =>
      {
        handShakeBleCharacteristicWriteInProgress = false;

        // The service may have failed while the write was in flight, and then nothing more is
        // scheduled.
        if (State == ServiceState.Failed)
        {
          return;
        }

        // A successful write starts a fresh timeout. First write: count 0 then 1. Each unanswered
        // timeout retransmits and increments, so the fifth timeout finds 5 and fails the service
        // after five RideOns.
        if (writeResponse.IsSuccess)
        {
          handShakeStarted = true;
          consecutiveWriteFailures = 0;
          if (!isRetransmission)
          {
            rideOnTransmissionCount = 0;
            if (!preserveKnownProtocolInfo)
            {
              // Cleared so a version from an earlier session is not reused before the new RideOn
              // response arrives.
              ServerProtocolVersion = null;
              ImplicitHandshake = false;
            }
          }
          rideOnTransmissionCount++;
          handshakeTimer.Schedule(RideOnResponseTimeout, () => OnRideOnResponseTimeout(handshakeMessageData));
        }
        else
        {
          // Write errors reported in the callback follow the same retry path as a failed write
          // call.
          HandleHandshakeWriteFailure(handshakeMessageData, isRetransmission, preserveKnownProtocolInfo, writeResponse.Error?.ToString());
        }
      });
      // A false return is counted like a failed write, but only while the service has not failed.
      if (!wroteOk)
      {
        handShakeBleCharacteristicWriteInProgress = false;
        if (State != ServiceState.Failed)
        {
          HandleHandshakeWriteFailure(handshakeMessageData, isRetransmission, preserveKnownProtocolInfo, "WriteCharacteristic returned false");
        }
      }
    }

    /// <summary>
    /// Failures 1 and 2 schedule another write after 500 ms with the same flags, and failure 3 sets
    /// Failed. Only a successful write resets the count.
    /// </summary>
    private void HandleHandshakeWriteFailure(byte[] handshakeMessageData, bool isRetransmission, bool preserveKnownProtocolInfo, string error)
    {
      consecutiveWriteFailures++;
      if (consecutiveWriteFailures >= MaxConsecutiveWriteFailures)
      {
        Log.Error("Zwift handshake failed — {Failures} consecutive RideOn write failures, limit {Limit} [{Device}]",
            consecutiveWriteFailures, MaxConsecutiveWriteFailures, ServiceInfo.ToLogObject());
        State = ServiceState.Failed;
        return;
      }
      Log.Warn("Zwift handshake write failed, retry scheduled in {Delay}ms [Write failures: {Failures}/{Limit}] [{Device}] Error: {Error}",
          handShakeRetryDelay.TotalMilliseconds, consecutiveWriteFailures, MaxConsecutiveWriteFailures,
          ServiceInfo.ToLogObject(), error);
      // The retry goes through handshakeTimer, so a later AttemptHandshakeWrite cancels it.
      handshakeTimer.Schedule(handShakeRetryDelay, () => AttemptHandshakeWrite(handshakeMessageData, isRetransmission, preserveKnownProtocolInfo));
    }

    // The device never confirmed the handshake — no async traffic, no RideOn response.
    private void OnRideOnResponseTimeout(byte[] handshakeMessageData)
    {
      // A failure or an implicit handshake from async traffic may have happened since the timer
      // was scheduled.
      if (State == ServiceState.Failed)
      {
        return;
      }
      if (controlGranted)
      {
        return;
      }
      // Compares the writes already made with the limit before sending another one.
      if (rideOnTransmissionCount >= MaxRideOnTransmissions)
      {
        Log.Error("Zwift handshake failed — no RideOn response after {Count} transmissions, limit {Limit} [{Device}]",
            rideOnTransmissionCount, MaxRideOnTransmissions, ServiceInfo.ToLogObject());
        State = ServiceState.Failed;
        return;
      }
      Log.WarnOncePerUserOrDebug(null, Debug,
          () => "No RideOn response within timeout — re-sending Zwift handshake", "ZwiftRideOnResponseTimeout");
      // Marked as a retransmission so the handShakeStarted guard lets it through and
      // rideOnTransmissionCount keeps accumulating.
      AttemptHandshakeWrite(handshakeMessageData, isRetransmission: true);
    }

    /// <summary>
    /// Acts only while control is held, so a repeated LostControl is ignored. It drops session
    /// state and re-sends the stored RideOn.
    /// </summary>
    private void HandleLostControl()
    {
      if (!controlGranted)
      {
        return;
      }
      // Runs before the stays-open flag is read and before controlGranted is cleared, cancelling
      // every timer and clearing the queued reads and pending SETs.
      ResetSession();
      var sessionStaysOpen = trainerData.SessionStaysOpenOnLostControl;
      Log.Warn("Zwift LOST_CONTROL received — another client took control [{Device}]. Re-sending RideOn to regain control",
          ServiceInfo.ToLogObject());
      controlGranted = false;
      // Some devices leave the session open — only the RideOn is re-sent.
      if (!sessionStaysOpen)
      {
        // When the session stays open, handShakeCompleted remains true. The implicit-handshake
        // path then cannot fire, so only a RideOn response re-grants control.
        handShakeCompleted = false;
      }
      handShakeStarted = false;
      // Not a retransmission, so the transmission count restarts, but the known server version and
      // implicit flag are kept.
      AttemptHandshakeWrite(handshakeMessageData, isRetransmission: false, preserveKnownProtocolInfo: true);
    }

    // Drops all in-flight session state -- scheduled callbacks and the reads queue --
    // so the chain restarts cleanly for a fresh control grant.
    private void ResetSession()
    {
      // Covers both the RideOn timeout and any pending write retry.
      handshakeTimer.Cancel();
      capabilitiesReadTimer.Cancel();
      dataObjectReadTimer.Cancel();
      gearConfirmation.Cancel();
      readInProgress = null;
      postHandshakeReads.Clear();
      // Any SET_RESPONSE for a cleared entry will later find no match and is logged as unmatched.
      pendingSets.Clear();
      trainerData.ResetControlState();
    }

    /// <summary>
    /// Clears the session and the mismatch-logging flag before the base release.
    /// </summary>
    public override void Release()
    {
      ResetSession();
      setMismatchLogged = false;
      base.Release();
    }

    /// <summary>
    /// The device info GET is written directly rather than queued, so readInProgress ignores its
    /// answer. HandleDeviceInformation handles it, and the 3 s timer covers a missing reply.
    /// </summary>
    private void RequestDeviceInfo()
    {
      Log.Info("Requesting ZP device info [{Device}]", ServiceInfo.ToLogObject());
      WriteCharacteristic(zwiftRxCharacteristic, ZwiftPacketFactory.BuildGetPacket(ZDO.PageDevInfo), writeType);
      capabilitiesReadTimer.Schedule(TimeSpan.FromMilliseconds(3000), OnCapabilitiesReadTimeout);
    }

    /// <summary>
    /// Debug logging in the app also asks the device for Debug logs; otherwise the feature flag
    /// decides.
    /// </summary>
    private void SetLogLevel()
    {
      var logLevel = Debug ? Zp.LogLevel.Debug : ResolveFeatureFlagLogLevel();
      Log.Info("Setting ZP log level [{Device}]", ServiceInfo.ToLogObject());
      WriteCharacteristic(zwiftRxCharacteristic, ZwiftPacketFactory.BuildLogLevelSetPacket(logLevel), writeType);
    }

    /// <summary>
    /// A missing manager or an unparsable value gives Warning. Parsing ignores case, so "info"
    /// yields Info, and Enum.TryParse also accepts numeric strings.
    /// </summary>
    private Zp.LogLevel ResolveFeatureFlagLogLevel()
    {
      var flagValue = featureFlagManager?.GetString(FeatureFlag.ZwiftLogLevel, "Warning");
      return Enum.TryParse<Zp.LogLevel>(flagValue, ignoreCase: true, out var level)
          ? level : Zp.LogLevel.Warning;
    }

    /// <summary>
    /// The service becomes ready without capabilities, so SupportsRatioGearing falls back to the
    /// supported-command check.
    /// </summary>
    private void OnCapabilitiesReadTimeout()
    {
      Log.Warn("ZP capabilities read timed out [{Device}], proceeding without full capabilities", ServiceInfo.ToLogObject());
      OnCapabilitiesReadComplete();
    }

    /// <summary>
    /// Runs only once, whether reached from device info, the controller input config or the
    /// timeout. It marks capabilities as read, re-checks state and starts the post-handshake reads.
    /// </summary>
    private void OnCapabilitiesReadComplete()
    {
      if (capabilitiesRead)
      {
        return;
      }

      capabilitiesReadTimer.Cancel();
      capabilitiesRead = true;
      CheckAndSetState();

      // Gear indexes first where supported, then the trainer settings.
      if (SupportsGearIndexShifting)
      {
        // With gear-index shifting the queue becomes [GearIndexConfig, TrainerConfig]; otherwise
        // it is just [TrainerConfig].
        postHandshakeReads.Enqueue(ZDO.PageTrainerGearIndexConfig);
      }
      postHandshakeReads.Enqueue(ZDO.PageTrainerConfig);
      DrainReads();
    }

    // Queues a page read unless it is already waiting.
    private void RequestPageConfirmation(ZDO page)
    {
      // Only the waiting queue is checked, so a page currently being read can be queued once more
      // behind it.
      if (postHandshakeReads.Contains(page))
      {
        return;
      }
      postHandshakeReads.Enqueue(page);
      DrainReads();
    }

    /// <summary>
    /// Keeps at most one GET outstanding, tracked in readInProgress. Each answer or timeout calls
    /// this again to send the next page.
    /// </summary>
    private void DrainReads()
    {
      if (readInProgress != null || postHandshakeReads.Count == 0)
      {
        return;
      }
      // Without Rx nothing can be read, so the whole queue is dropped.
      if (zwiftRxCharacteristic == null)
      {
        Log.Warn("Cannot read ZP data objects, {Characteristic} is null", nameof(zwiftRxCharacteristic));
        postHandshakeReads.Clear();
        return;
      }
      var pageId = postHandshakeReads.Dequeue();
      readInProgress = pageId;
      // The timeout is scheduled before the write so an immediate answer finds it and cancels it.
      dataObjectReadTimer.Schedule(DataObjectResponseTimeout, OnDataObjectReadTimeout);
      WriteCharacteristic(zwiftRxCharacteristic, ZwiftPacketFactory.BuildGetPacket(pageId), writeType);
    }

    /// <summary>
    /// Only the answer for the page in flight advances the queue. A device info answer arriving
    /// while readInProgress is null is ignored here.
    /// </summary>
    private void OnDataObjectReadAnswered(ZDO pageId)
    {
      if (readInProgress != pageId)
      {
        return;
      }
      readInProgress = null;
      dataObjectReadTimer.Cancel();
      DrainReads();
    }

    /// <summary>
    /// The timed-out page is abandoned, and a gear command waiting on it is not completed here.
    /// </summary>
    private void OnDataObjectReadTimeout()
    {
      Log.WarnOncePerUserOrDebug(null, Debug,
          () => $"ZP data object {readInProgress} read timed out, continuing with the next one", "ZwiftDataObjectReadTimeout");
      readInProgress = null;
      DrainReads();
    }

    /// <summary>
    /// Runs once per control grant. It sets the flags, stops the RideOn timer, re-checks state,
    /// then requests device info and sets the device log level.
    /// </summary>
    private void ProcessHandshakeComplete(bool implicitHandshake)
    {
      if (controlGranted)
      {
        return;
      }
      this.ImplicitHandshake = implicitHandshake;
      handShakeStarted = false;
      handShakeCompleted = true;
      controlGranted = true;
      handshakeTimer.Cancel();
      CheckAndSetState();
      RequestDeviceInfo();
      SetLogLevel();
    }

    /// <summary>
    /// Handles async notifications: implicit handshake detection, periodic gear reads, decryption,
    /// then opcode dispatch. Empty or failed notifications are dropped first.
    /// </summary>
    private void ZwiftAsyncCharacteristicChanged(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
        BleResponse<byte[]> response)
    {
      if (response.IsSuccess == false || response.Data == null || response.Data.Length <= 0)
      {
        return;
      }

      // For non-encrypting devices only, a well-formed notification after a RideOn write counts as
      // the handshake answer. HasValidPayload sees raw bytes here, which would be ciphertext on
      // encrypting devices.
      if (!RequireEncryption && !handShakeCompleted && handShakeStarted && HasValidPayload(response.Data, out var opCode, out _))
      {
        Log.WarnOncePerUserOrDebug(null, Debug,
            () =>
                "Zwift handshake completed without RideOn message ACK from incoming notification data. Assuming success.",
            "ZwiftHandshakeWithoutFromData");
        ProcessHandshakeComplete(true);
      }

      // Traffic before the handshake completes is discarded.
      if (!handShakeCompleted)
      {
        return;
      }

      if (!IsRemoteControl && controlGranted)
      {
        // Trace: last request at 10 s, notification at 26 s gives 16 s, which is over 15 s, so a
        // read is sent. A pending request flag forces the read sooner. Remote controls skip this.
        if (requestCurrentGearRatio || Clock.Now - lastGetGearRatioRequestTimestamp > gearRatioValidityTimeSpan)
        {
          SendGetGearRatio();
          requestCurrentGearRatio = false;
        }
      }

      byte[] messageData = response.Data;
      if (RequireEncryption)
      {
        try
        {
          // The first four bytes are the IV, and a decrypt failure drops the message with a
          // warning.
          messageData = DecryptMessage(response.Data);
        }
        catch (Exception e)
        {
          Log.Warn(e, "Failed to decrypt Zwift message. Msg: {Msg}, Error: {ErrorMsg}",
              response.Data?.ToHexString(), e.Message);
          return;
        }
      }

      // Only opcodes that yield a value are forwarded. Others update state inside HandlePackage.
      if (HandlePackage(messageData, out var value) && value != null)
      {
        InvokeCharacteristicChanged(value);
      }
    }

    /// <summary>
    /// Tx carries the RideOn response; anything else on Tx is parsed as an unencrypted packet.
    /// </summary>
    private void ZwiftTxCharacteristicChanged(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic,
        BleResponse<byte[]> response)
    {
      if (response is not { IsSuccess: true } || response.Data == null || response.Data.Length <= 0)
      {
        return;
      }

      // The prefix test decides whether the packet is a RideOn response or ordinary data.
      var rideOnResponseMessage = RideOnResponseCharacteristicValue.StartsWithPrefix(response.Data)
          ? new RideOnResponseCharacteristicValue(response.Data) : null;

      if (rideOnResponseMessage != null)
      {
        // Any RideOn response stops the retry timer, even one that then fails key validation.
        handShakeStarted = false;
        handshakeTimer.Cancel();
        // Encrypting devices must supply a 64-byte public key that initialises crypto, otherwise
        // the service fails.
        if (RequireEncryption && !ProcessDevicePublicKeyResponse(rideOnResponseMessage.DevicePublicKey))
        {
          Log.Warn("Zwift handshake failed — missing or invalid device public key [{Device}]", ServiceInfo.ToLogObject());
          State = ServiceState.Failed;
          return;
        }
        // Null when the device omitted the version. ProtocolVersion then negotiates from null.
        ServerProtocolVersion = rideOnResponseMessage.ServerProtocolVersion;
        Log.Info("Zwift handshake completed — client ZP version {ClientVersion}, server ZP version {ServerVersion} [{Device}]",
            "2.1",
            ServerProtocolVersion?.ToString() ?? "unknown", ServiceInfo.ToLogObject());
        ProcessHandshakeComplete(false);
      }
      else
      {
        if (HandlePackage(response.Data, out var characteristicValue) && characteristicValue != null)
        {
          InvokeCharacteristicChanged(characteristicValue);
        }
      }
    }

    /// <summary>
    /// Rejects as NotSupported when ratio gearing is unavailable. An unchanged ratio succeeds with
    /// that ratio without writing. A successful write completes the command, flags a gear read and
    /// starts gear confirmation.
    /// </summary>
    private bool SendTargetGearRatio(Command command, BleCharacteristicInfo characteristic, double ratio)
    {
      if (!SupportsRatioGearing)
      {
        Log.Warn("Device gear ratio not supported [{Device}]", ServiceInfo.ToLogObject());
          
        command.InvokeAction(CommandResponseCode.NotSupported);
        return false;
      }

      var gearRatioParams = new GearRatioParams(ratio, ProtocolVersion, msgIdGenerator);
      if (!ShouldSend(gearRatioParams))
      {
        command.InvokeSuccessAction(gearRatioParams.GearRatio);
        return true;
      }

      return SendZpSet(command, characteristic, gearRatioParams, writeResponse =>
      {
        if (!writeResponse.IsSuccess)
        {
          command.InvokeAction(writeResponse.Error.ToDeviceCommandResponseType());
          return;
        }
        // Makes the next async notification read the gear page back regardless of the validity
        // window.
        requestCurrentGearRatio = true;

        command.InvokeSuccessAction(gearRatioParams.GearRatio);
        gearConfirmation.CommandDispatched(gearRatioParams.GearRatio);
      });
    }

    /// <summary>
    /// The timestamp is updated even when the page is already queued and nothing new is sent.
    /// </summary>
    private void SendGetGearRatio()
    {
      lastGetGearRatioRequestTimestamp = Clock.Now;
      // Gear-index devices report the gear through the index page; others through TrainerConfig2,
      // whose answer HandleTrainerConfigResponse resolves.
      RequestPageConfirmation(
          SupportsGearIndexShifting ? ZDO.PageTrainerGearIndexConfig : ZDO.PageTrainerConfig2);
    }

    /// <summary>
    /// Skips null and a gear equal to the current one with an unchanged gear count. Example: same
    /// gear, but the count changes from null to 11, so it is published again.
    /// </summary>
    private void PublishGearChange(VirtualGear gear)
    {
      if (gear == null)
      {
        return;
      }
      var count = DeviceGearCountFor(gear);
      if (gear == currentGear && count == lastPublishedGearCount)
      {
        return;
      }
      currentGear = gear;
      lastPublishedGearCount = count;
      messenger?.PublishOnBackgroundThread(new NativeGearChangedMessage(gear, count));
    }

    // The gearing count the current gear belongs to, null when the gear has no rear index.
    private int? DeviceGearCountFor(VirtualGear gear)
    {
      if (gear.RearIndex == -1)
      {
        return null;
      }
      return trainerData.Gearing.RearGearCount;
    }

    // Published even without an app-initiated shift, keeping the dashboard aligned
    // with gear changes made by Zwift itself or on the trainer.
    private void ReconcileGearFromDevice()
    {
      // Nothing is published until the device has reported a rear index.
      if (!trainerData.Gearing.RearGearIndex.HasValue)
      {
        return;
      }
      var rearIndex = trainerData.Gearing.RearGearIndex.Value;
      // A missing front index becomes -1; reported indexes are converted from device to app
      // numbering.
      var frontIndex = trainerData.Gearing.FrontGearIndex.HasValue
          ? trainerData.Gearing.ToAppFrontIndex(trainerData.Gearing.FrontGearIndex.Value)
          : -1;
      PublishGearChange(VirtualGear.WithIndexes(trainerData.Gearing.ToAppRearIndex(rearIndex), frontIndex, 0.0));
    }

    /// <summary>
    /// Null or empty data returns false without writing, and SendCommand then fails the command.
    /// The write callback completes the registered command, or the given one when none is
    /// registered.
    /// </summary>
    private bool SendAuthChallengeResponse(Command command, BleCharacteristicInfo characteristic,
        AuthenticationChallengeResponseParams challengeResponse)
    {
        if (challengeResponse == null || challengeResponse.ByteData == null || challengeResponse.ByteData.Length == 0)
        {
            Log.Error("Invalid auth challenge response data for command {CommandType} - data is null or empty", command.Type);
            return false;
        }

        if (Debug)
        {
          Log.Debug("Write ZwiftRX characteristic - Auth challenge response: {Data}",
              challengeResponse.ByteData.ToHexString());
        }
        
        return WriteCharacteristicRaw(characteristic,
            ZwiftPacketFactory.GetAuthenticationResponsePacket(challengeResponse.ByteData), writeType,
            (_, __, writeResponse) =>
            {
              command = GetAndRemoveCommand(characteristic, command.Type)?.Command ?? command;

              if (writeResponse.IsSuccess)
              {
                command.InvokeSuccessAction();
              }
              else
              {
                command.InvokeAction(CommandResponseCode.OperationFailed);
              }
            });
    }

    /// <summary>
    /// Registers the command before writing and takes it back in the callback. A custom onSent
    /// replaces the default success or error completion. A false write call removes the command and
    /// fails it immediately.
    /// </summary>
    private bool Send(Command command, BleCharacteristicInfo characteristic, byte[] data,
        Action<BleResponse<BleCharacteristicWriteType>> onSent = null)
    {
        AddCommand(characteristic, command);
        if (Debug)
        {
          Log.Debug("Write ZwiftRX characteristic - data packet: {Data}", data.ToHexString());
        }

        bool success = WriteCharacteristicRaw(characteristic, data, writeType, (_, __, writeResponse) =>
        {
          // Falls back to the given command if nothing was registered for this type.
          var ongoingCommand = GetAndRemoveCommand(characteristic, command.Type)?.Command ?? command;
          if (onSent != null)
          {
            onSent(writeResponse);
            return;
          }

          if (CheckCharacteristicWroteResponse(characteristic, writeResponse))
          {
            ongoingCommand.InvokeSuccessAction();
          }
          else
          {
            ongoingCommand.InvokeAction(writeResponse.Error.ToDeviceCommandResponseType());
          }
        });

        if (!success)
        {
            GetAndRemoveCommand(characteristic, command.Type);
            command.InvokeAction(CommandResponseCode.OperationFailed);
        }

        return success;
    }

    // Suppresses sets the device already reports, and sets with an earlier one still unanswered.
    private bool ShouldSend(BaseZwiftConfigParams param) =>
        param.NeedsUpdate(trainerData) && !pendingSets.HasPending(param);

    /// <summary>
    /// Registers the SET before writing. The local Send drops the registration if the write call
    /// fails. Generic-set versions that expect a response keep the slot for the SET_RESPONSE;
    /// otherwise the slot is dropped as soon as the write completes.
    /// </summary>
    private bool SendZpSet(Command command, BleCharacteristicInfo characteristic, BaseZwiftConfigParams param,
        Action<BleResponse<BleCharacteristicWriteType>> customOnSent = null)
    {
      // The packet is built before registration, so both use the same message id from param.
      var packet = ZwiftPacketFactory.BuildSetPacket(param);
      pendingSets.Register(param);

      bool Send(Action<BleResponse<BleCharacteristicWriteType>> onSent)
      {
        var sent = this.Send(command, characteristic, packet, onSent);
        if (!sent)
        {
          pendingSets.TryTake(param.MsgId, out _);
        }
        return sent;
      }

      // Only here is the pending entry kept after a successful write, for ProcessSetResponse to
      // match and verify.
      if (ProtocolVersion.UsesGenericSet() && param.ResponseOption != ResponseOptions.None)
      {
        return Send(writeResponse =>
        {
          var written = CheckCharacteristicWroteResponse(characteristic, writeResponse);
          if (!written)
          {
            // No confirmation coming — drop the slot and let the next periodic set try again.
            pendingSets.TryTake(param.MsgId, out _);
          }
          else
          {
            // Read the page back to confirm the set.
            RequestPageConfirmation(param.ConfirmationPage);
          }
          if (customOnSent != null)
          {
            customOnSent(writeResponse);
          }
          else if (written)
          {
            command.InvokeSuccessAction();
          }
          else
          {
            command.InvokeAction(writeResponse.Error.ToDeviceCommandResponseType());
          }
        });
      }

      // Runs for older versions or when no response is requested. The slot is freed at once, and a
      // successful write still triggers a page read-back.
      return Send(writeResponse =>
      {
        // Fire-and-forget — nothing will ever match this MsgId.
        pendingSets.TryTake(param.MsgId, out _);
        var success = CheckCharacteristicWroteResponse(characteristic, writeResponse);
        if (customOnSent != null)
        {
          customOnSent(writeResponse);
        }
        else if (success)
        {
          command.InvokeSuccessAction();
        }
        else
        {
          command.InvokeAction(writeResponse.Error.ToDeviceCommandResponseType());
        }
        if (success)
        {
          RequestPageConfirmation(param.ConfirmationPage);
        }
      });
    }

    /// <summary>
    /// A protobuf parse error here propagates to HandlePackage's catch. The first cadence value
    /// also registers the cadence source.
    /// </summary>
    private void ProcessTrainerStateMsg(ReadOnlySpan<byte> data)
    {
      trainerData.Load(Zp.TrainerNotification.Parser.ParseFrom(data));

      var live = trainerData.Live;
      if (Debug)
      {
        Log.Debug(
          "Trainer state message: {Data}, [Power: {Power}, Cadence: {Cadence}, Speed: {Speed}, AveragedPower: {AveragedPower} ]",
            BitConverter.ToString(data.ToArray()).Replace("-", ""), live.Power, live.Cadence, live.Speed, live.AveragedPower);
      }
      if (live.Cadence != null)
      {
        CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence);
        RecordValue(SydenorAttribute.Cadence, live.Cadence.Value);
      }
      if (live.Power != null)
      {
        RecordValue(SydenorAttribute.Power, live.Power.Value);
      }
    }

    /// <summary>
    /// Unparsable log data is warned about once per content hash. An unknown or missing event case
    /// logs nothing.
    /// </summary>
    private void ProcessLogDataMsg(byte[] data)
    {
      Zp.LogDataNotification logDataNotification;
      try
      {
        logDataNotification = Zp.LogDataNotification.Parser.ParseFrom(data);
      }
      catch (Exception e)
      {
        Log.WarnOncePerUserOrDebug(e, Debug, () =>
            $"Error processing Zwift LOG_DATA. Data :[{data.ToHexString()}]", data.GetContentHashCode());
        return;
      }

      // The level comes from the device's notification, mapped to NLog.
      var nLevel = ToNLogLevel(logDataNotification.LogLevel);
      var logData = logDataNotification.DataLogObject;
      switch (logData?.EventCase)
      {
        case LogDataNotification.Types.DataLogObject.EventOneofCase.LogString:
          Log.Log(nLevel, "Zwift trainer log [{Device}]: {Message}",
              ServiceInfo.ToLogObject(), logData.LogString.ToStringUtf8());
          break;
        case LogDataNotification.Types.DataLogObject.EventOneofCase.LogData:
          Log.Log(nLevel, "Zwift trainer log data [{Device}]: {Data}",
              ServiceInfo.ToLogObject(), logData.LogData.ToByteArray().ToHexString());
          break;
        case LogDataNotification.Types.DataLogObject.EventOneofCase.ConnectionParam:
          var connectionParam = logData.ConnectionParam;
          Log.Log(nLevel,
              "Zwift trainer BLE connection params [{Device}]: Interval={Interval}, Latency={Latency}, SupervisorTimeout={SupervisorTimeout}, ChannelMap={ChannelMap}, Mtu={Mtu}",
              ServiceInfo.ToLogObject(), connectionParam.Interval, connectionParam.Latency,
              connectionParam.SupervisorTimeout,
              connectionParam.BleChannelMap.ToByteArray().ToHexString(), connectionParam.MtuSize);
          break;
        case LogDataNotification.Types.DataLogObject.EventOneofCase.EnergySurvey:
          var energySurvey = logData.EnergySurvey;
          Log.Log(nLevel, "Zwift trainer energy survey [{Device}]: Samples={Samples}, AverageEnergy={AverageEnergy}",
              ServiceInfo.ToLogObject(), energySurvey.Samples, energySurvey.AverageEnergy.ToByteArray().ToHexString());
          break;
      }
    }

    /// <summary>
    /// Device Error is logged as Warn, and unknown levels map to Off so they are not logged.
    /// </summary>
    private static NLog.LogLevel ToNLogLevel(Zp.LogLevel level)
    {
      return level switch
      {
        Zp.LogLevel.Off => NLog.LogLevel.Off,
        Zp.LogLevel.Error => NLog.LogLevel.Warn,
        Zp.LogLevel.Warning => NLog.LogLevel.Warn,
        Zp.LogLevel.Info => NLog.LogLevel.Info,
        Zp.LogLevel.Debug => NLog.LogLevel.Debug,
        Zp.LogLevel.Trace => NLog.LogLevel.Trace,
        _ => NLog.LogLevel.Off
      };
    }

    /// <summary>
    /// Rejects empty data, packets under 3 bytes except ControllerNotification and LostControl, and
    /// undefined opcodes other than 55. Example: a 2-byte TrainerNotif is rejected, while a 1-byte
    /// LostControl passes with an empty payload.
    /// </summary>
    private bool HasValidPayload(byte[] data, out Zp.Opcode opcode, out byte[] payload)
    {
      opcode = default;
      payload = null;

      if (data == null || data.Length == 0)
      {
        return false;
      }

      opcode = (Zp.Opcode) data[0];
      if (data.Length < 3 && opcode != Zp.Opcode.ControllerNotification && opcode != Zp.Opcode.LostControl)
      {
        Log.WarnOncePerUserOrDebug(null, Debug, () =>
            "Zwift Async characteristic message too short: " + data.ToHexString(), data.GetContentHashCode());
        return false;
      }

      if (!EnumUtils<Zp.Opcode>.IsDefined(opcode) && opcode != CyclingResistanceTrainerStatusNotif)
      {
        Log.WarnOncePerUserOrDebug(null, Debug, () =>
            "Zwift Async characteristic unrecognized opcode: " + data.ToHexString(), data.GetContentHashCode());
        return false;
      }

      // The payload is everything after the opcode byte.
      payload = data.Skip(1).ToArray();
      return true;
    }

    /// <summary>
    /// Returns true for every handled opcode, even when no value is produced. Only controller,
    /// battery and opcode-55 notifications produce a value, and they receive the full packet
    /// including the opcode. Defined but unhandled opcodes and handler exceptions return false.
    /// </summary>
    private bool HandlePackage(byte[] data, out BaseCharacteristicValue characteristicValue)
    {
      var isValid = HasValidPayload(data, out var innerOpcode, out var payload);
      if (!isValid)
      {
        characteristicValue = null;
        return false;
      }

      characteristicValue = null;
      try
      {
        switch (innerOpcode)
        {
          case Zp.Opcode.LostControl:
            HandleLostControl();
            break;
          case Zp.Opcode.TrainerNotif:
            ProcessTrainerStateMsg(payload);
            break;
          case Zp.Opcode.ControllerNotification:
            characteristicValue = new ControllerNotificationValue(data);
            break;
          case Zp.Opcode.BatteryNotif:
            characteristicValue = new BatteryNotificationValue(data);
            break;
          case Zp.Opcode.LogData:
            ProcessLogDataMsg(payload);
            break;
          case Zp.Opcode.GetResponse:
            ProcessGetResponse(payload);
            break;
          case Zp.Opcode.SetResponse:
            ProcessSetResponse(payload);
            break;
          case Zp.Opcode.DataChangeNotification:
            ProcessDataChange(payload);
            break;
          case Zp.Opcode.StatusResponse:
            ProcessStatusResponse(payload);
            break;
          case CyclingResistanceTrainerStatusNotif:
            characteristicValue = new ClickStateCharacteristicValue(data);
            break;
          case Zp.Opcode.VendorMessage:
            // HasValidPayload guarantees at least 3 bytes, so bytes 1–2 exist. They are read in
            // machine byte order, and value 3 publishes the whole packet as an authentication
            // challenge on the UI thread.
            var vendorMessage = BitConverter.ToUInt16(data, 1);
            if (vendorMessage == 3)
            {
              if (Debug)
              {
                Log.Debug("Zwift Authentication Challenge message: {Response}",
                    data.ToHexString());
              }

              messenger.PublishOnUIThreadAsync(new ZwiftAuthChallengeReceivedMessage(
                  ServiceInfo,
                  DeviceType,
                  data));
            }

            break;
          default:
            return false;
        }
      }
      catch (Exception e)
      {
        characteristicValue = null;
        Log.WarnOncePerUserOrDebug(e, Debug, () =>
            $"Failed to handle Zwift opcode {innerOpcode}: {data.ToHexString()}", data.GetContentHashCode());
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parses the GET_RESPONSE, dispatches by page and advances the read queue. An empty object
    /// both advances the queue and fails a waiting GetCurrentGear.
    /// </summary>
    private void ProcessGetResponse(byte[] payload)
    {
      Zp.GetResponse getResponse = null;
      try
      {
        getResponse = Zp.GetResponse.Parser.ParseFrom(payload);
      }
      catch (Exception e)
      {
        var dataStr = payload.ToHexString();
        Log.WarnOncePerUserOrDebug(e, Debug, () => $"Error parsing Zwift GET_RESPONSE: {dataStr}", dataStr);
        return;
      }

      if (getResponse == null)
      {
        return;
      }

      // The page is derived from the full object id and used for both the handler choice and the
      // queue match.
      var pageId = ZwiftPacketFactory.GetPageId(getResponse.DataObjectId);
      byte[] dataObjectRaw = getResponse.DataObjectData.ToByteArray();
      if (Debug)
      {
        Log.Debug("Zwift GET_RESPONSE: objectId=0x{ObjectId:X8}, data={Data}",
            getResponse.DataObjectId, dataObjectRaw.ToHexString());
      }

      if (dataObjectRaw.Length == 0)
      {
        Log.WarnOncePerUserOrDebug(null, Debug,
            () => $"Zwift GET_RESPONSE: objectId=0x{getResponse.DataObjectId:X8} has empty data",
            $"ZwiftGetResponseEmptyData_{getResponse.DataObjectId:X8}");
        OnDataObjectReadAnswered(pageId);
        FailPendingGearRead();
        return;
      }
      // Pages not listed are only used to advance the queue.
      switch (pageId)
      {
        case ZDO.PageDevInfo:
          try
          {
            HandleDeviceInformation(ZwiftPacketFactory.ParseWrappedObjectData(Zp.DevInfoPage.Parser, dataObjectRaw));
          }
          catch (Exception e)
          {
            var dataStr = dataObjectRaw.ToHexString();
            Log.WarnOncePerUserOrDebug(e, Debug, () =>
                $"Error processing Zwift device info response. Data :[{dataStr}]", dataStr);
          }
          break;
        case ZDO.PageControllerInputConfig:
          try
          {
            HandleControllerInputConfigResponse(
                ZwiftPacketFactory.ParseWrappedObjectData(Zp.ControllerInputConfigPage.Parser, dataObjectRaw));
          }
          catch (Exception e)
          {
            var dataStr = dataObjectRaw.ToHexString();
            Log.WarnOncePerUserOrDebug(e, Debug, () =>
                $"Error processing Zwift controller input config response. Data :[{dataStr}]", dataStr);
          }
          break;
        case ZDO.PageTrainerConfig:
        case ZDO.PageTrainerConfig2:
          try
          {
            HandleTrainerConfigResponse(
                ZwiftPacketFactory.ParseWrappedObjectData(Zp.TrainerCfgPage.Parser, dataObjectRaw));
          }
          catch (Exception e)
          {
            Log.WarnOncePerUserOrDebug(e, Debug, () =>
                $"Error processing Zwift response. Data :[{dataObjectRaw.ToHexString()}]", dataObjectRaw.GetContentHashCode());
            // A broken config page fails a waiting gear read instead of leaving it parked.
            FailPendingGearRead();
          }
          break;
        case ZDO.PageTrainerGearIndexConfig:
          try
          {
            HandleGearIndexResponse(
                ZwiftPacketFactory.ParseWrappedObjectData(Zp.TrainerGearIndexConfigPage.Parser,
                    dataObjectRaw));
          }
          catch (Exception e)
          {
            Log.WarnOncePerUserOrDebug(e, Debug, () =>
                $"Error processing Zwift gearing page. Data :[{dataObjectRaw.ToHexString()}]", dataObjectRaw.GetContentHashCode());
            FailPendingGearRead();
          }
          break;
      }

      // Runs after every parsed, non-empty response, including failed page parses.
      OnDataObjectReadAnswered(pageId);
    }

    /// <summary>
    /// Matches a SET_RESPONSE to its pending SET by message id, logs the status and verifies the
    /// echo. The outcome decides between applying the echo, reading the page back, or only logging.
    /// </summary>
    private void ProcessSetResponse(byte[] payload)
    {
      // Older protocol versions confirm through GET_RESPONSE only.
      if (!ProtocolVersion.UsesGenericSet())
      {
        return;
      }
      // While control is lost, the response belongs to another client.
      if (!controlGranted)
      {
        Log.WarnOncePerUserOrDebug(null, Debug,
            () => "Zwift SET_RESPONSE ignored - control is lost, response belongs to another client",
            "ZwiftSetResponseNoControl");
        return;
      }

      Zp.SetResponse response;
      try
      {
        response = Zp.SetResponse.Parser.ParseFrom(payload);
      }
      catch (Exception e)
      {
        Log.WarnOncePerUserOrDebug(e, Debug, () =>
            $"Failed to parse Zwift SET_RESPONSE. Data:[{payload.ToHexString()}]",
            "ZwiftSetResponseParse", payload.GetContentHashCode());
        return;
      }

      // The status is logged for every parsed response, matched or not.
      var status = (Zp.Status) response.Status;
      var target = response.Response?.PageCase.ToString() ?? "status-only";
      LogSetStatus(status, target);

      // The message id is truncated to a byte to match the registered key. A missing id or an
      // unknown key ends processing with a warning.
      if (!response.HasMsgId || !pendingSets.TryTake((byte) response.MsgId, out var pending))
      {
        Log.Warn("Zwift SET_RESPONSE has no matching pending SET [Status: {Status}, MsgId: {MsgId}] [{Device}]",
            (Zp.Status) response.Status, response.MsgId, ServiceInfo.ToLogObject());
        return;
      }
      switch (pendingSets.Verify(pending, response))
      {
        case SetContainer.SetVerification.Rejected:
          Log.Warn("Zwift SET_RESPONSE failed verification [Status: {Status}, HasEcho: {HasEcho}, MsgId: {MsgId}] [{Device}]",
              (Zp.Status) response.Status, response.Response != null, response.MsgId, ServiceInfo.ToLogObject());
          break;
        // An echo that differs from what we sent is logged as a warning once, later only in debug.
        case SetContainer.SetVerification.Mismatched:
          if (!setMismatchLogged || Debug)
          {
            Log.Log(setMismatchLogged ? NLog.LogLevel.Debug : NLog.LogLevel.Warn,
                "Zwift SET_RESPONSE failed verification, echo does not match the sent values [MsgId: {MsgId}, Sent: {Sent}, Echoed: {Echoed}] [{Device}]",
                response.MsgId, ToRedactedLogString(pending.SentPage), ToRedactedLogString(response.Response),
                ServiceInfo.ToLogObject());
            setMismatchLogged = true;
          }
          break;
        // A SET without an echo is confirmed by reading the page back.
        case SetContainer.SetVerification.MissingEcho:
          Log.Debug("Zwift SET_RESPONSE failed verification [Status: {Status}, HasEcho: {HasEcho}, MsgId: {MsgId}] [{Device}]",
              (Zp.Status) response.Status, response.Response != null, response.MsgId, ServiceInfo.ToLogObject());
          RequestPageConfirmation(pending.ConfirmationPage);
          break;
        // The echo is the answer — a read-back would just repeat it.
        case SetContainer.SetVerification.Verified when response.Response is { } echo:
          // Applied like a data-change notification, so trainerData, gear confirmation and gear
          // reconciliation update without a read-back.
          ApplyResponseEcho(echo.DevInfo, echo.TrainerSimParam, echo.TrainerOptions, echo.TrainerGearIndexConfig);
          break;
        case SetContainer.SetVerification.Verified:
          // A verified response without an echo still needs the page read to refresh trainerData.
          RequestPageConfirmation(pending.ConfirmationPage);
          break;
      }
    }

    // The rider mass is left out of logged pages.
    private static string ToRedactedLogString(IMessage page)
    {
      // Works on a clone, so the pending SET and the response object keep the mass.
      if (page is Zp.TrainerSimulationParam sim && sim.HasSimulatedRiderMass)
      {
        var redactedSim = sim.Clone();
        redactedSim.ClearSimulatedRiderMass();
        return redactedSim.ToString();
      }
      if (page is Zp.SetResponse.Types.Response echo && echo.TrainerSimParam is { HasSimulatedRiderMass: true })
      {
        var redactedEcho = echo.Clone();
        redactedEcho.TrainerSimParam.ClearSimulatedRiderMass();
        return redactedEcho.ToString();
      }
      return page?.ToString();
    }

    /// <summary>
    /// Older protocol versions ignore these notifications. Newer ones apply them like a SET echo,
    /// so changes made elsewhere reach trainerData.
    /// </summary>
    private void ProcessDataChange(byte[] payload)
    {
      if (!ProtocolVersion.UsesGenericSet())
      {
        return;
      }
      Zp.DataChangeNotification notification;
      try
      {
        notification = Zp.DataChangeNotification.Parser.ParseFrom(payload);
      }
      catch (Exception e)
      {
        Log.WarnOncePerUserOrDebug(e, Debug, () =>
            $"Failed to parse Zwift DATA_CHANGE_NOTIFICATION. Data:[{payload.ToHexString()}]",
            "ZwiftDataChangeParse", payload.GetContentHashCode());
        return;
      }
      ApplyResponseEcho(
          notification.DevInfo,
          notification.TrainerSimParam,
          notification.TrainerOptions,
          notification.TrainerGearIndexConfig);
    }

    /// <summary>
    /// Only logged; the status does not change any pending SET.
    /// </summary>
    private void ProcessStatusResponse(byte[] payload)
    {
      Zp.StatusResponse response;
      try
      {
        response = Zp.StatusResponse.Parser.ParseFrom(payload);
      }
      catch (Exception e)
      {
        Log.WarnOncePerUserOrDebug(e, Debug, () =>
            $"Failed to parse Zwift STATUS_RESPONSE. Data:[{payload.ToHexString()}]",
            "ZwiftStatusResponseParse", payload.GetContentHashCode());
        return;
      }
      LogSetStatus((Zp.Status) response.Status, ((Zp.Opcode) response.Command).ToString());
    }

    /// <summary>
    /// Loads whichever pages are present in a fixed order: sim, options, gear index, device info. A
    /// reported ratio feeds gear confirmation, and a reported gear index publishes the gear.
    /// </summary>
    private void ApplyResponseEcho(Zp.DevInfoPage devInfo, Zp.TrainerSimulationParam sim,
        Zp.TrainerOptions options, Zp.TrainerGearIndexConfigPage gearIndexConfig)
    {
      if (sim != null)
      {
        trainerData.Load(sim);
        if (sim.HasSimulatedVirtualGearRatio)
        {
          gearConfirmation.DeviceReported(VirtualGear.WithRatio(trainerData.Config.VirtualGearRatio!.Value));
        }
      }
      if (options != null)
      {
        trainerData.Load(options);
      }
      if (gearIndexConfig != null)
      {
        trainerData.Load(gearIndexConfig);
        if (trainerData.Gearing.IsReported)
        {
          ReconcileGearFromDevice();
        }
      }
      if (devInfo != null)
      {
        trainerData.Load(devInfo);
      }
    }

    /// <summary>
    /// Success is logged only in debug, Busy at Info because a later periodic SET repeats the
    /// value, and any other status as a warning.
    /// </summary>
    private void LogSetStatus(Zp.Status status, string target)
    {
      switch (status)
      {
        case Zp.Status.Success:
          if (Debug)
          {
            Log.Debug("Zwift SET accepted [{Target}] [{Device}]", target, ServiceInfo.ToLogObject());
          }
          break;
        case Zp.Status.Busy:
          Log.Info("Zwift SET reported device busy [{Target}] — retrying on the next periodic set [{Device}]",
              target, ServiceInfo.ToLogObject());
          break;
        default:
          Log.Warn("Zwift SET rejected [{Target}] with status {Status} [{Device}]",
              target, status, ServiceInfo.ToLogObject());
          break;
      }
    }

    /// <summary>
    /// Handles both TrainerConfig and TrainerConfig2. A page without a ratio fails a waiting
    /// GetCurrentGear; with a ratio, confirmation gets it and a waiting gear command succeeds with
    /// it.
    /// </summary>
    private void HandleTrainerConfigResponse(Zp.TrainerCfgPage page)
    {
      trainerData.Load(page);
      if (!page.HasSimulatedVirtualGearRatio)
      {
        // Without a ratio the waiting gear read fails.
        FailPendingGearRead();
        return;
      }
      var gearRatio = trainerData.Config.VirtualGearRatio!.Value;
      gearConfirmation.DeviceReported(VirtualGear.WithRatio(gearRatio));
      ResolvePendingGearCommand(command => command.InvokeSuccessAction(gearRatio));
    }

    /// <summary>
    /// An unreported gear index fails a waiting gear read. Otherwise the gear is published before a
    /// waiting command completes, with no result value.
    /// </summary>
    private void HandleGearIndexResponse(Zp.TrainerGearIndexConfigPage page)
    {
      trainerData.Load(page);
      if (!trainerData.Gearing.IsReported)
      {
        FailPendingGearRead();
        return;
      }
      ReconcileGearFromDevice();

      // A waiting gear command is completed once the gear has been reconciled.
      ResolvePendingGearCommand(command => command.InvokeSuccessAction());
    }

    // Whichever gear command is waiting, GetCurrentGear first, gets the result.
    private void ResolvePendingGearCommand(Action<Command> resolve)
    {
      // GetCurrentGear is taken first; a SetTargetGear is resolved only when no read is waiting.
      var pending = GetAndRemoveCommand(zwiftRxCharacteristic, CommandType.GetCurrentGear) ??
          GetAndRemoveCommand(zwiftRxCharacteristic, CommandType.SetTargetGear);
      if (pending != null)
      {
        resolve(pending.Command);
      }
    }

    /// <summary>
    /// Only a waiting GetCurrentGear is failed, and a parked SetTargetGear stays registered.
    /// </summary>
    private void FailPendingGearRead()
    {
      GetAndRemoveCommand(zwiftRxCharacteristic, CommandType.GetCurrentGear)?.Command.InvokeAction(
          CommandResponseCode.UnexpectedResult);
    }

    /// <summary>
    /// Loads device info, publishes it as a device info value under the Tx characteristic and logs
    /// the capabilities. Server-side shifting adds internal shifting. Remote controls then fetch
    /// the controller input config, and everything else finishes the capabilities read here.
    /// </summary>
    private void HandleDeviceInformation(Zp.DevInfoPage devInfo)
    {
      trainerData.Load(devInfo);
      var deviceInfo = trainerData.DeviceInfo;
      Log.Info("ZP device info [{Device}]: manufacturerId={ManufacturerId} productId={ProductId} fw={Fw} hw={Hw}",
          ServiceInfo.ToLogObject(), deviceInfo.ManufacturerId, deviceInfo.ModelNumber,
          deviceInfo.FwRevision, deviceInfo.HwRevision);
      InvokeCharacteristicChanged(new DeviceInfoValue(BleApi.Characteristics.ZwiftTx,
          deviceInfo.Manufacturer, deviceInfo.ModelNumber, deviceInfo.SerialNumber, deviceInfo.FwRevision,
          deviceInfo.HwRevision));
      var capabilities = trainerData.CapabilitiesFor(Zp.DeviceType.CyclingTurboTrainer);
      if (capabilities != null)
      {
        Log.Info("ZP trainer capabilities [{Device}]: mask=0x{Mask:X8}",
            ServiceInfo.ToLogObject(), capabilities.CapabilityMask);
        if (capabilities.TrainerSupportsVirtualShiftingServer)
        {
          AddSupportedCapability(DeviceCapability.InternalShifting);
        }
      }
      if (IsRemoteControl)
      {
        // Written directly and not queued, so the 3 s capabilities timer is the only guard for
        // this answer.
        WriteCharacteristic(zwiftRxCharacteristic, ZwiftPacketFactory.BuildGetPacket(ZDO.PageControllerInputConfig),
            writeType);
        return;
      }
      OnCapabilitiesReadComplete();
    }

    /// <summary>
    /// Logs the input-device capabilities when present and stores the controller config. The
    /// capabilities read then completes, which cancels the timer.
    /// </summary>
    private void HandleControllerInputConfigResponse(Zp.ControllerInputConfigPage di)
    {
      var inputDevice = trainerData.CapabilitiesFor(Zp.DeviceType.UserInputDevice);
      if (inputDevice != null)
      {
        Log.Info("ZP input device capabilities [{Device}]: mask=0x{Mask:X8}",
            ServiceInfo.ToLogObject(), inputDevice.CapabilityMask);
      }
      ControllerInputConfig = new ZwiftControllerInputConfigValue(di);
      Log.Info("ZP controller input config [{Device}]: digital=0x{Digital:X8} analog=0x{Analog:X8}",
          ServiceInfo.ToLogObject(), ControllerInputConfig.SupportedDigitalInputs, ControllerInputConfig.SupportedAnalogInputs);
      OnCapabilitiesReadComplete();
    }

    /// <summary>
    /// Accepts only a 64-byte key that initialises crypto without throwing; otherwise the caller
    /// fails the handshake.
    /// </summary>
    private bool ProcessDevicePublicKeyResponse(byte[] devicePublicKeyBytes)
    {
      if (devicePublicKeyBytes == null || devicePublicKeyBytes.Length != 64)
      {
          return false;
      }

      try
      {
          zwiftCrypto.Initialise(devicePublicKeyBytes);
      }
      catch (Exception e)
      {
          Log.Warn(e, "Failed to initialise Zwift crypto from device public key [{Device}]", ServiceInfo.ToLogObject());
          return false;
      }
      if (Debug)
      {
        Log.Debug("Device Public Key - $" + devicePublicKeyBytes.ToHexString());
      }

      return true;
    }

    /// <summary>
    /// Splits the packet into a 4-byte IV and ciphertext; for example, a 20-byte packet gives 4
    /// bytes of IV and 16 of ciphertext. Exceptions from Decrypt are caught by the async handler,
    /// which drops the message.
    /// </summary>
    private byte[] DecryptMessage(byte[] responseData)
    {
      var iv = responseData.Take(4).ToArray();
      var encryptedData = responseData.Skip(4).ToArray();
      return zwiftCrypto.Decrypt(iv, encryptedData);
    }

    /// <summary>
    /// Client protocol version 2.1, the value negotiated against the server version and the one
    /// written in the handshake log.
    /// </summary>
    private static readonly ZwiftProtocolVersion ClientMaxProtocolVersion = new Version(2, 1).FromVersion();
  }
}
