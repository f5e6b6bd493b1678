/*
 * Drives a Tacx FE-C trainer over BLE. After characteristic discovery it subscribes to the read
 * characteristic and asks the trainer for its capabilities page. It reports itself ready only once
 * capabilities are known, or once it assumes both target power and simulation support because that
 * request failed or five seconds passed. Incoming pages become heart rate, speed, power and
 * cadence readings, and command-status pages update a local copy of what the trainer holds.
 * Outgoing resistance commands are compared with that copy so unchanged values are not rewritten,
 * and a changed user configuration is written first, after which the pending command is replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Tacx;
using Sydenor.Backend.Settings;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble.Tacx
{
  public class TacxFecService : BleService
  {
    #region Fields

    private static readonly ILogger Log = SydenorLogger.GetLogger();

    #endregion

    #region Debug

    private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleTacx;

    #endregion

    #region Fields

    /// <summary>
    /// Set once capabilities are read or assumed; CheckState returns it, so the service is not
    /// ready until then.
    /// </summary>
    private bool capabilitiesRead;
    private BleCharacteristicInfo tacxFecWriteCharacteristic;
    /// <summary>
    /// Last user configuration acknowledged by the trainer, compared by Equals with a fresh one
    /// built from settings to decide whether to resend.
    /// </summary>
    private UserConfigurationParams userConfigurationOnDevice;
    /// <summary>
    /// Cached power target on the trainer; nulled whenever simulation parameters are applied, since
    /// this cache treats the two modes as exclusive.
    /// </summary>
    private PowerParams targetPowerOnDevice;
    /// <summary>
    /// Cached slope (Param1) and wind (Param2) on the trainer; either half can be null until
    /// written or reported by a command-status page.
    /// </summary>
    private ComposedParams<TrackParams, WindParams> targetSimParamsOnDevice;
    /// <summary>
    /// Clock time of the last user-configuration write, set before the write completes, so even a
    /// write still in flight blocks resending for commandResendMinGap.
    /// </summary>
    private TimeSpan? lastUserConfigurationParamsSend;
    private readonly TimeSpan commandResendMinGap = TimeSpan.FromSeconds(2);
    /// <summary>
    /// One-shot timer that fails the capabilities read if no answer arrives; set to null when
    /// disposed, which its callback checks.
    /// </summary>
    private Timer capabilitiesReadWatchdog;

    #endregion

    #region Initialization

    public TacxFecService(BleServiceInfo serviceInfo,
                          IDeviceEnvironment settings,
                          IBleHwInterface hwInterface,
                          ServiceStateChanged serviceStateChanged,
                          ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : base(serviceInfo, settings, 
      hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
    {
    }

    #endregion

    #region Settings

    public override void Release()
    {
      base.Release();

      // Stop any pending capabilities watchdog along with the base resources.
      DisposeWatchdog();
    }

    #endregion

    #region Commands

    public override bool SendCommand(Command command)
    {
      var charact = CheckServiceCanSendCommand(command);
      // Without a usable characteristic the command is rejected and the caller gets false.
      if (charact == null) return false;

      // A changed user configuration takes priority: the configuration is written instead, and its
      // success callback replays the queued command.
      if (NeedSendUserConfigurationParams())
      {
        return ProcessBasicCommand(command, charact, CreateUserConfigurationParams, SendUserConfigurationParams);
      }

      switch (command.Type)
      {
        case CommandType.SetTargetPower:
          // The int power is wrapped in PowerParams so it can be compared with the cached target.
          return ProcessBasicCommand(command, charact, (int power) => new PowerParams(power), SendTargetPower);
        case CommandType.SetSimParameters:
          // Simulation parameters are split into track (slope) and wind halves, each built with
          // the device settings, so each half can be compared and sent separately.
          return ProcessBasicCommand(command, charact,
            (SimModeParameters simParams) => new ComposedParams<TrackParams, WindParams>(new TrackParams(simParams, settings),
              new WindParams(simParams, settings)), SendSimParams);
      }

      // Other command types fall through to the base service.
      return base.SendCommand(command);
    }

    protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
    {
      // Both resistance commands go through the single FE-C write characteristic; any other type
      // gets null.
      switch (type) {
        case CommandType.SetTargetPower:
        case CommandType.SetSimParameters:
          return tacxFecWriteCharacteristic;
      }
      return null;
    }

    private bool SendTargetPower(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
    {
      // Only a target that NeedsSendResistance reports as changed is written; the callback caches
      // it and clears the simulation cache.
      if (this.NeedsSendResistance(targetPowerOnDevice, powerParams))
      {
        return WriteControlResistance(characteristic, TacxFactory.SetPowerPacket(powerParams), (hw, info, response)=>
        {
          targetPowerOnDevice = powerParams;
          targetSimParamsOnDevice = null;

          GetAndRemoveCommand(characteristic, command.Type);
          command.InvokeSuccessAction(targetPowerOnDevice?.Power);

        });
      }

      // Unchanged target: complete the command at once with the power already on the trainer,
      // without a write.
      GetAndRemoveCommand(characteristic, command.Type);
      command.InvokeSuccessAction(targetPowerOnDevice?.Power);

      return true;
    }

    private UserConfigurationParams CreateUserConfigurationParams()
    {
      return new UserConfigurationParams(settings);
    }

    private bool SendUserConfigurationParams(Command command, BleCharacteristicInfo characteristic, UserConfigurationParams userConfigurationParams)
    {
      byte[] packet = TacxFactory.SetUserConfigurationPacket(userConfigurationParams);
      if (Debug) { Log.Debug("[{Device}] Sending user configuration: {ConfigHex}", characteristic.ToLogObject(), packet.ToHexString()); }
      // Stamped before the write so the two-second gap in NeedSendUserConfigurationParams applies
      // from the moment of sending.
      this.lastUserConfigurationParamsSend = Clock.Now;

      return WriteCharacteristic(characteristic, packet, BleCharacteristicWriteType.WriteWithResponse, (hw, info, response) =>
      {
        userConfigurationOnDevice = userConfigurationParams;
        // Clearing both cached targets means the replayed command is not judged against targets
        // set under the old configuration.
        targetPowerOnDevice = null;
        targetSimParamsOnDevice = null;

        // Resend command since we need to check changes after user config changed
        SendCommand(GetAndRemoveCommand(characteristic, command.Type)?.Command);
      });
    }

    /// <summary>
    /// Sends at most one packet per call: slope first if changed, then wind. Each write callback
    /// updates the cache and calls this method again, so the chain ends when both halves match and
    /// the command completes. Example: a changed slope and unchanged wind give one slope write,
    /// then a second call that finds both equal and reports success.
    /// </summary>
    private bool SendSimParams(Command command, BleCharacteristicInfo characteristic, ComposedParams<TrackParams, WindParams> simModeParams)
    {
      var slopeParams = simModeParams.Param1;
      var windParams = simModeParams.Param2;
      if (this.NeedsSendResistance(targetSimParamsOnDevice?.Param1, slopeParams))
      {
        byte[] packet = TacxFactory.SetSlopePacket(slopeParams);
        if (Debug) { Log.Debug("[{Device}] Sending slope params: {SlopeParam}", characteristic.ToLogObject(), packet.ToHexString()); }

        return WriteControlResistance(characteristic, packet, (hw, info, response) =>
        {
          targetPowerOnDevice = null;
          // Replace the slope half and keep whatever wind half is cached.
          targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(slopeParams, targetSimParamsOnDevice?.Param2);
          SendSimParams(command, characteristic, simModeParams);
        });
      }

      if (this.NeedsSendResistance(targetSimParamsOnDevice.Param2, windParams))
      {
        byte[] packet = TacxFactory.SetWindPacket(windParams);
        if (Debug) { Log.Debug("[{Device}] Sending simulation params: {SimulationParams}", characteristic.ToLogObject(), packet.ToHexString()); }

        return WriteControlResistance(characteristic, packet, (hw, info, response) =>
        {
          targetPowerOnDevice = null;
          targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(targetSimParamsOnDevice?.Param1, windParams);
          SendSimParams(command, characteristic, simModeParams);
        });
      }

      // The success value comes from the cache, i.e. what the trainer now holds, rather than from
      // the request.
      RemoveAndInvokeCommandSuccess(command, characteristic, new SimModeParameters(targetSimParamsOnDevice.Param1.Slope, targetSimParamsOnDevice.Param2.Cw));
      return true;
    }

    private bool NeedSendUserConfigurationParams()
    {
      // Example: a configuration sent at 10.0 s suppresses the check until 12.0 s. At 11.5 s this
      // returns false without building parameters; at 12.5 s it returns true only if settings now
      // give a configuration different from the acknowledged one.
      if (lastUserConfigurationParamsSend.HasValue && Clock.Now - lastUserConfigurationParamsSend.Value < commandResendMinGap) return false;
      var currUserConfigParams = CreateUserConfigurationParams();

      return !currUserConfigParams.Equals(userConfigurationOnDevice);
    }

    #endregion

    #region Checking

    protected override bool CheckState()
    {
      // Ready only after the capabilities step has finished, by reply or by fallback.
      return capabilitiesRead;
    }

    #endregion

    #region Capabilities reading

    protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
    {
      // Both FE-C characteristics are required; missing either marks the service Failed and skips
      // the subscription, so no capabilities request is made.
      tacxFecWriteCharacteristic = response.Data.FirstOrDefault(ch => ch.MatchGuid(BleApi.Characteristics.TacxFecWrite));
      if (tacxFecWriteCharacteristic == null)
      {
        if (Debug) { Log.Debug("[{Device}] Missing required TACX FEC write characteristics", ServiceInfo.ToLogObject()); }
        State = ServiceState.Failed;
        return;
      }

      var tacxFecReadCharacteristic = response.Data.FirstOrDefault(ch => ch.MatchGuid(BleApi.Characteristics.TacxFecRead));
      if (tacxFecReadCharacteristic == null)
      {
        if (Debug) { Log.Debug("[{Device}] Missing required TACX FEC read characteristics", ServiceInfo.ToLogObject()); }
        State = ServiceState.Failed;
        return;
      }

      // Subscribing first lets the capabilities reply, requested from the subscription callback,
      // arrive on this characteristic.
      SubscribeCharacteristic(tacxFecReadCharacteristic, TacxFecReadCharacteristicSubscribed, TacxFecReadCharacteristicRead, true);
    }

    private void TacxFecReadCharacteristicSubscribed(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse response)
    {
      // Ask the trainer for FE capabilities page 0x36; a write that cannot be started falls back
      // at once.
      if (WriteCharacteristicRaw(tacxFecWriteCharacteristic, TacxFactory.RequestPagePacket(FePage.FeCapabilitiesPage0X36), BleCharacteristicWriteType.WriteWithResponse, RequestCapabilitiesCallback))
      {
        // Due time five seconds with an infinite period fires once; the null check skips the
        // timeout if SetCapabilitiesRead has already disposed the watchdog.
        capabilitiesReadWatchdog = new Timer(new UITimerCallbackMonitor(o => { if(capabilitiesReadWatchdog == null) return; TacxFecCapabilitiesFailed("Read timer elapsed"); } ), null, TimeSpan.FromSeconds(5), Timeout.InfiniteTimeSpan);
        return;
      }

      TacxFecCapabilitiesFailed("Send command failed");
    }

    private void RequestCapabilitiesCallback(IBleHwInterface hw, BleCharacteristicInfo info, BleResponse<BleCharacteristicWriteType> bleResponse) {

      // A write rejected by the device takes the same fallback as a timeout.
      if(!CheckCharacteristicWroteResponse(info, bleResponse, false))
      {
        TacxFecCapabilitiesFailed(bleResponse.Error.ToString());
      }

    }

    private void TacxFecCapabilitiesFailed(string errorMessage)
    {
      Log.Warn("[{Device}] Read capabilities failed: {ErrorMessage}", ServiceInfo.ToLogObject(), errorMessage);
      // The fallback still finishes initialisation, assuming both target power and simulation are
      // supported instead of leaving the service unready.
      SetCapabilitiesRead(Commands.CommandType.SetTargetPower | Commands.CommandType.SetSimParameters);
    }

    private void TacxFecReadCharacteristicRead(IBleHwInterface hwInterface, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
    {
      // Only responses that parse successfully are handled; each parsed value is passed on through
      // InvokeCharacteristicChanged before its page is examined.
      if (this.CheckCharacteristicResponse(characteristic, response, (info, bleResponse) => new TacxValue(bleResponse.Data), out var value)
          == CommandResponseCode.Success)
      {
        InvokeCharacteristicChanged(value);

        switch (value.FePageValue)
        {
          case GeneralFeDataPageValue pageValue:
            if (pageValue.HeartRate.HasValue)
            {
              // A reading seen on a page registers its attribute capability before the value is
              // recorded.
              CheckAndAddCapabilities(SydenorAttribute.HeartRate, DeviceSourceType.HeartRate);
              RecordValue(SydenorAttribute.HeartRate, pageValue.HeartRate.Value);
            }

            if (pageValue.Speed.HasValue)
            {
              CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower);
              RecordValue(SydenorAttribute.Speed, pageValue.Speed.Value);
            }

            break;
          case FeCapabilitiesPageValue pageValue:
            // Flags map to commands; a trainer reporting neither flag still completes capability
            // reading, with no resistance commands added.
            var newCommands = CommandType.None;
            if (pageValue.Capabilities.HasFlag(FeCapabilitiesFlags.TargetPowerSupport)) newCommands |= CommandType.SetTargetPower;
            if (pageValue.Capabilities.HasFlag(FeCapabilitiesFlags.SimulationModeSupport)) newCommands |= CommandType.SetSimParameters;

            SetCapabilitiesRead(newCommands);

            break;
          case CommandStatusFePageValue pageValue:
            HandleCommandStatusResponse(pageValue);
            break;
          // Legacy stationary-bike and bike-trainer pages give power and cadence the same way.
          case LegacyStationaryBikeFePageValue pageValue:
            if (pageValue.InstantPower.HasValue)
            {
              CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower);
              RecordValue(SydenorAttribute.Power, pageValue.InstantPower.Value);
            }

            if (pageValue.Cadence.HasValue)
            {
              CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence);
              RecordValue(SydenorAttribute.Cadence, pageValue.Cadence.Value);
            }

            break;
          case BikeTrainerFePageValue pageValue:
            if (pageValue.InstantPower.HasValue)
            {
              CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower);
              RecordValue(SydenorAttribute.Power, pageValue.InstantPower.Value);
            }

            if (pageValue.Cadence.HasValue)
            {
              CheckAndAddCapabilities(SydenorAttribute.Cadence, DeviceSourceType.CyclingCadence);
              RecordValue(SydenorAttribute.Cadence, pageValue.Cadence.Value);
            }

            break;
          // Pages known but unused here, and a missing page, are ignored without logging.
          case GeneralSettingsFePageValue _:
          case TrainerTorqueFePageValue _:
          case ManufacturerIdentificationPageValue _:
          case ProductInformationPageValue _:
          case null:
            break;
          default:
            if (Debug) { Log.Debug("[{Device}] Unknown page: {Page}", characteristic.ToLogObject(), value.FePageValue.Page); }
            break;
        }
      }
    }

    private void SetCapabilitiesRead(CommandType newCommands)
    {
      // Can run more than once, for example when a capabilities page arrives after the timeout
      // fallback; DisposeWatchdog tolerates a null timer.
      AddSupportedCommand(newCommands);

      capabilitiesRead = true;
      DisposeWatchdog();
      CheckAndSetState();
    }

    private void DisposeWatchdog() {
      capabilitiesReadWatchdog?.Dispose();
      capabilitiesReadWatchdog = null;
    }

    private void HandleCommandStatusResponse(CommandStatusFePageValue value)
    {
      // Only passed commands update the cache. The trainer reports which control page it last
      // applied, and the cache is set as if this service had written it, keeping the other
      // simulation half.
      if (value.CommandStatus != CommandStatus.Pass) return;

      switch (value.LastCommandId)
      {
        case FePage.TargetPowerControlPage0X31:
          targetPowerOnDevice = value.TargetPower;
          targetSimParamsOnDevice = null;
          break;
        case FePage.WindResistanceControlPage0X32:
          targetPowerOnDevice = null;
          targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(targetSimParamsOnDevice?.Param1, value.WindParams);
          break;
        case FePage.TrackResistanceControlPage0X33:
          targetPowerOnDevice = null;
          targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(value.TargetTrack, targetSimParamsOnDevice?.Param2);
          break;
      }
    }

    #endregion
  }
}
