/*
 * Drives a Bkool trainer through three custom BLE characteristics: commands are written to the
 * command characteristic, while status and magnitude data arrive as notifications. Discovery
 * stores the three characteristics and subscribes to each one. Once command notifications are on,
 * a basic resistance packet of 0 is written, and CheckState passes only after all subscriptions
 * and that write have succeeded. SendCommand routes target power and sim parameters to
 * SendTargetPower and SendSimParams. These first push user configuration if it is needed, then
 * write only the packets whose values differ from those cached as being on the device, re-entering
 * themselves from each write callback. The on-device caches are shared: a power write clears the
 * sim cache, a sim write clears the power cache, and a user configuration write clears both.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Device.Ant.FitnessEquipment;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public class BkoolTrainerService : BleService
    {
        protected static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Found by GUID in CharacteristicsDiscovered and null until then. commandChar is
        /// protected, and both supported command types are written to it.
        /// </summary>
        protected BleCharacteristicInfo commandChar;
        private BleCharacteristicInfo statusChar;
        private BleCharacteristicInfo magnitudeChar;

        // User weight needed determines whether there is a need to send user weight characteristic.
        // It is "true" when the value hasn't been set/sent yet OR when the Bkool device signalized that it needs this value.
        private bool userWeightNeeded = true;
        /// <summary>
        /// Read only in OnMagnitudeNotification, where it must be true together with
        /// simParamsActive for power to be corrected. It starts false, so no correction happens
        /// until it is set.
        /// </summary>
        internal bool PowerAdjustmentAllowed { get; set; }

        // Basic resistance initialization is used to achieve stable connection.
        // When basic resistance packet is not sent and values of notifications are not read, the device could start and stop after some time.
        private bool basicResistanceSent;
        /// <summary>
        /// Set once a sim command completes and cleared once a power command completes; gates the
        /// power correction in magnitude notifications.
        /// </summary>
        private bool simParamsActive;

        /// <summary>
        /// Each becomes true only when its notification-enable response succeeds, and CheckState
        /// needs all three.
        /// </summary>
        private bool isStatusNotificationSubscribed;
        private bool isMagnitudeNotificationSubscribed;
        private bool isCommandNotificationSubscribed;

        /// <summary>
        /// Minimum spacing between user configuration write attempts, enforced by
        /// IsUserConfigSendThrottled.
        /// </summary>
        protected readonly TimeSpan userConfigGap = TimeSpan.FromSeconds(2);
        /// <summary>
        /// Last user configuration the device confirmed. It is compared with a fresh one from
        /// settings to decide whether to resend, and it supplies the weight for power correction.
        /// </summary>
        protected UserConfigurationParams userConfigurationOnDevice;
        /// <summary>
        /// Last power target written. It is set to null after a sim or user configuration write, so
        /// it no longer counts as being on the device.
        /// </summary>
        protected PowerParams targetPowerOnDevice;
        /// <summary>
        /// Last slope (Param1) and wind (Param2) written. One part stays as before while only one
        /// packet has gone out, and the whole value is null after a power or user configuration
        /// write.
        /// </summary>
        protected ComposedParams<TrackParams, WindParams> targetSimParamsOnDevice;

        private TimeSpan lastUserConfigSendAttempt = TimeSpan.Zero; // Time of the app when last attempt to send user configuration occured

        /// <summary>
        /// Keyed by the page of a command notification. This class adds no entries, so each page is
        /// logged as having no handler unless a subclass registers one.
        /// </summary>
        protected readonly Dictionary<FePage, Action<BkoolCommandValue, BleCharacteristicInfo>> commandPageHandlers = new Dictionary<FePage, Action<BkoolCommandValue, BleCharacteristicInfo>>();

        public BkoolTrainerService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface,
                                ServiceStateChanged serviceStateChanged, ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) :
            base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated)
        {
            AddSupportedCommand(CommandType.SetTargetPower | CommandType.SetSimParameters);

            // Capabilities are declared here up front and declared again on every magnitude
            // notification.
            CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower);
            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower);
        }

        /// <summary>
        /// basicResistanceSent is set only after the initial write to the command characteristic
        /// succeeds, so the service is not ready until that round trip ends.
        /// </summary>
        protected override bool CheckState()
        {
            // Every action requires all characteristics to be initialized.
            return commandChar != null && statusChar != null && magnitudeChar != null &&
                   isStatusNotificationSubscribed && isMagnitudeNotificationSubscribed && isCommandNotificationSubscribed &&
                   basicResistanceSent;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            // A characteristic that matches none of the three GUIDs is ignored. If a GUID appears
            // twice, the later match wins.
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.BkoolCommand))
                {
                    commandChar = characteristic;
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.BkoolStatus))
                {
                    statusChar = characteristic;
                }
                else if (characteristic.MatchGuid(BleApi.Characteristics.BkoolMagnitude))
                {
                    magnitudeChar = characteristic;
                }
            });

            // Any missing characteristic fails the whole service, and no subscriptions are made.
            if (commandChar == null || statusChar == null || magnitudeChar == null)
            {
                Log.Warn("[Bkool] Not all required characteristics found, service failed");
                State = ServiceState.Failed;
                return;
            }

            // Each enable callback sets its flag and re-runs CheckAndSetState. The command
            // callback also starts the basic resistance write.
            SubscribeCharacteristic(statusChar,  OnStatusNotificationEnabled, OnStatusNotification);
            SubscribeCharacteristic(magnitudeChar, OnMagnitudeNotificationEnabled, OnMagnitudeNotification);
            SubscribeCharacteristic(commandChar, OnCommandNotificationEnabled, OnCommandNotification);

            // CheckState passes here only if the subscription callbacks and the basic resistance
            // write have already succeeded.
            CheckAndSetState();
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            // Both supported types write to commandChar; any other type gets null.
            return type switch {
                CommandType.SetTargetPower or
                CommandType.SetSimParameters => commandChar,
                _ => null
            };
        }

        public override bool SendCommand(Command command)
        {
            // A null result means the command cannot be sent, and false is returned with no
            // further work.
            BleCharacteristicInfo characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null)
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    // The integer payload becomes a PowerParams, which SendTargetPower compares
                    // with the cached power target.
                    return ProcessBasicCommand(command, characteristic,
                        (int power) => (new PowerParams(power)),
                        SendTargetPower);
                case CommandType.SetSimParameters:
                    // One SimModeParameters is split into a slope part (TrackParams) and a wind
                    // part (WindParams), each built with the settings, so SendSimParams can write
                    // them as separate packets.
                    return ProcessBasicCommand(command, characteristic,
                        (SimModeParameters simParams) => (new ComposedParams<TrackParams, WindParams>(
                                                          new TrackParams(simParams, settings),
                                                          new WindParams(simParams, settings))),
                        SendSimParams);
                default:
                    return base.SendCommand(command);
            }
        }

        /// <summary>
        /// Throttled when an attempt was made less than userConfigGap ago. With the last attempt at
        /// 10.0 s and the time now 11.5 s, the gap is 1.5 s, which is under 2 s, so it is
        /// throttled; at 12.0 s it is not. Zero means no attempt has been made yet.
        /// </summary>
        [Pure]
        protected bool IsUserConfigSendThrottled() => lastUserConfigSendAttempt != TimeSpan.Zero && Clock.Now - lastUserConfigSendAttempt < userConfigGap;

        /// <summary>
        /// <see cref="TrySendUserConfigWithCallback"/>
        /// This method checks user config throttling to ensure the command will not fail due to the sending too many user config packets. If the packet is sent too soon after the previous one it is ignored.
        /// - <b>userConfig</b> Contains user configuration params. 
        /// - <b>characteristic</b> The parameter specifies a characteristic which should receive this packet.
        /// </summary>
        /// <returns><b>True</b> if the write operation was initiated, <b>false</b> if the operation couldn't be initiated, because the characteristic is not found or does not support write operation.</returns>
        protected bool TrySendUserConfigWithCallback(UserConfigurationParams userConfig, BleCharacteristicInfo characteristic, Action<bool> callback = null)
        {
            // A throttled call returns false without calling callback, so callers fail the command
            // at once.
            if (IsUserConfigSendThrottled())
            {
                Log.Debug("[Bkool] Try to send user configuration packet too often. Skipping this attempt");
                return false;
            }

            var packet = BkoolFactory.CreateUserConfigurationPacket(userConfig);

            // Stamped before the write, so a failed attempt still blocks the next one for
            // userConfigGap.
            lastUserConfigSendAttempt = Clock.Now;
            bool result = WriteCharacteristicRaw(characteristic, packet, BleCharacteristicWriteType.WriteWithoutResponse, (hw, ch, response) =>
            {
                // On failure the caches and userWeightNeeded are left untouched, so the next
                // command tries the configuration again.
                if (!response.IsSuccess)
                {
                    Log.Warn("[Bkool] Failed to send user configuration packet");
                    callback?.Invoke(false);
                    return;
                }

                // Clearing userWeightNeeded stops the caller's re-entered pass from sending
                // configuration again. Dropping the power and sim caches means neither target
                // counts as being on the device anymore.
                userWeightNeeded = false;
                userConfigurationOnDevice = userConfig;
                targetPowerOnDevice = null;
                targetSimParamsOnDevice = null;
                callback?.Invoke(true);
            });

            if (!result)
            {
                Log.Warn("[Bkool] Failed to write for user configuration packet to characteristics");
            }

            return result;
        }

        // Slope packet can have different structures (different length), based on the info present in the packet (wind speed, air density).
        // Bkool software device seems to be case sensitive, so all packets should consist of the same length data for specific command (C,G,P,M).
        private bool SendSimParams(Command command, BleCharacteristicInfo characteristic, ComposedParams<TrackParams,WindParams> simModeParams)
        {
            // Runs as a chain of passes. Each write callback calls this method again, and each
            // pass sends the first packet still needed, in the order configuration, slope, wind,
            // and then completes the command. For example, an empty cache leads to a slope write
            // and then a wind write. A later command with the same slope but new wind writes only
            // the wind packet.
            TrackParams slopeParams = simModeParams.Param1;
            WindParams windParams = simModeParams.Param2;

            // The returned value only says whether the first write started. The command finishes
            // later through RemoveAndInvokeCommandSuccess or RemoveAndInvokeCommandFailure.
            if (NeedSendUserConfigurationParams())
            {
                var result = TrySendUserConfigWithCallback(CreateUserConfigurationParams(), characteristic, success =>
                {
                    if (success)
                    {
                        SendSimParams(command, characteristic, simModeParams);
                    }
                    else
                    {
                        RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                    }
                });

                // This includes the throttled case, so a sim command arriving within userConfigGap
                // of the last configuration attempt fails at once.
                if (!result)
                {
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                }

                return result;
            }

            // Compared with the cached slope. The callback caches the new slope and keeps the
            // cached wind, so the next pass skips slope and goes on to wind.
            if (NeedsSendResistance(targetSimParamsOnDevice?.Param1, slopeParams))
            {
                var packet = BkoolFactory.CreateSlopePacket(slopeParams);
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("[Bkool] Sending slope params: {Packet}", packet.ToHexString());
                }
                var result = WriteControlResistance(characteristic, packet, BleCharacteristicWriteType.WriteWithoutResponse, (hw, ch, response) =>
                {
                    targetPowerOnDevice = null;
                    targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(slopeParams, targetSimParamsOnDevice?.Param2);
                    SendSimParams(command, characteristic, simModeParams);
                });

                if (!result)
                {
                    Log.Debug("[Bkool] Failed to write slope packet to characteristics");
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                }

                return result;
            }

            // Final step: the callback caches the wind, reports the on-device slope and Cw as the
            // command result, and sets simParamsActive.
            if (NeedsSendResistance(targetSimParamsOnDevice?.Param2, windParams))
            {
                var packet = BkoolFactory.CreateWindPacket(windParams);
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("[Bkool] Sending wind params: {Packet}", packet.ToHexString());
                }
                var result = WriteControlResistance(characteristic, packet, BleCharacteristicWriteType.WriteWithoutResponse, (hw, ch, response) =>
                {
                    targetPowerOnDevice = null;
                    targetSimParamsOnDevice = new ComposedParams<TrackParams, WindParams>(targetSimParamsOnDevice?.Param1, windParams);
                    RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
                    simParamsActive = true;
                });

                if (!result)
                {
                    Log.Debug("[Bkool] Failed to write wind packet to characteristics");
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                }

                return result;
            }

            // Nothing differs from the cache, so the command succeeds without a write.
            RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
            simParamsActive = true;
            return true;
        }

        private SimModeParameters SimModeParamsOnDevice()
        {
            // Requires both cached parts to be non-null.
            return new SimModeParameters(targetSimParamsOnDevice.Param1.Slope, targetSimParamsOnDevice.Param2.Cw);
        }

        // Bkool supports two ways of affecting resistance:
        // 1. Target power. Used for basic resistance packets and sim mode when user: wait for everyone on the Start page, ends the race, sprint sim (app to device).
        // 2. Slope (a.k.a. difficulty). Used for sim mode only.
        private void OnStatusNotification(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // A response that fails to parse returns early and raises no change event.
            var result = CheckCharacteristicResponse(characteristic, response,
                                  (_, bleResponse) => (new BkoolUserWeightRequestValue(bleResponse.Data)), out BkoolUserWeightRequestValue value);
            if (result != CommandResponseCode.Success)
            {
                return;
            }

            // Only a set bit changes anything: it forces the next command to resend configuration.
            // The info line is logged only when the flag goes from false to true, and a clear bit
            // does not reset the flag here.
            if (value.UserWeightNeeded)
            {
                if (!userWeightNeeded)
                {
                    Log.Info("[Bkool] Device requests user weight");
                }
                userWeightNeeded = true;
            }

            InvokeCharacteristicChanged(value);
        }

        private void OnMagnitudeNotification(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            var result = CheckCharacteristicResponse(characteristic, response,
                                  (_, bleResponse) => (new BkoolMagnitudeValue(bleResponse.Data)), out BkoolMagnitudeValue value);
            if (result != CommandResponseCode.Success)
            {
                return;
            }

            int power;
            // Correction applies only between a completed sim command and the next completed power
            // command, and only while it is allowed.
            if(simParamsActive && PowerAdjustmentAllowed)
            {
                double resistanceLocal = 0.0;
                // Slope falls back to 0 when no slope is cached.
                if(targetSimParamsOnDevice != null && targetSimParamsOnDevice.Param1 != null)
                {
                    resistanceLocal = targetSimParamsOnDevice.Param1.Slope;
                }
                // Without a confirmed configuration, one built from current settings supplies the
                // weight, and 75.0 is used if it has none. Below speed 25/3.6 the correction fades
                // to zero, so power passes through unchanged.
                var userConfigActive = userConfigurationOnDevice ?? CreateUserConfigurationParams();

                power = BkoolUtils.AdjustPowerOutput(value.Power, value.Speed, userConfigActive.UserWeight ?? 75.0, resistanceLocal);
            }
            else
            {
                power = value.Power;
            }

            CheckAndAddCapabilities(SydenorAttribute.Power, DeviceSourceType.CyclingPower);
            RecordValue(SydenorAttribute.Power, power);

            CheckAndAddCapabilities(SydenorAttribute.Speed, DeviceSourceType.CyclingSpeedToPower);
            RecordValue(SydenorAttribute.Speed, value.Speed);

            InvokeCharacteristicChanged(value);
        }

        private void OnCommandNotification(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse<byte[]> response)
        {
            // Every notification is logged at debug level before parsing, including ones a handler
            // goes on to process.
            Log.Debug("[Bkool] Unhandled command received for characteristic: {CharacteristicsId}: {Data}",
                      characteristic.Id, response.Data.ToHexString());

            var result = CheckCharacteristicResponse(characteristic, response,
                                  (_, __) => (new BkoolCommandValue(response.Data)), out BkoolCommandValue value);
            if (result == CommandResponseCode.Success)
            {
                if (commandPageHandlers.TryGetValue(value.Page, out Action<BkoolCommandValue, BleCharacteristicInfo> handler))
                {
                    handler(value, characteristic);
                }
                else
                {
                    Log.Debug("No handler for Bkool command page: {Page}", value.Page);
                }
            }
            else
            {
                Log.Warn("[Bkool] Failed to read Bkool command custom characteristic. Unexpected response {Response}", response);
            }

            // Listeners are notified whether or not parsing succeeded.
            InvokeCharacteristicChanged(value);
        }

        private void OnStatusNotificationEnabled(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse response)
        {
            // Logged even when the enable request failed. On failure the flag stays false and
            // CheckState keeps failing.
            Log.Info("[Bkool] Status notifications enabled for characteristic: {CharacteristicsId}", characteristic.Id);
            if (response.IsSuccess)
            {
                isStatusNotificationSubscribed = true;
                CheckAndSetState();
            }
        }

        private void OnMagnitudeNotificationEnabled(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse response)
        {
            Log.Info("[Bkool] Magnitude notifications enabled for characteristic: {CharacteristicsId}", characteristic.Id);
            if (response.IsSuccess)
            {
                isMagnitudeNotificationSubscribed = true;
                CheckAndSetState();
            }
        }

        private void OnCommandNotificationEnabled(IBleHwInterface hw, BleCharacteristicInfo characteristic, BleResponse response)
        {
            Log.Info("[Bkool] Command notifications enabled for characteristic: {CharacteristicsId}", characteristic.Id);
            if (response.IsSuccess)
            {
                isCommandNotificationSubscribed = true;
                // A basic resistance of 0 is written once command notifications are on. Success
                // sets basicResistanceSent, the last condition CheckState needs; a failure is only
                // logged and leaves the service not ready.
                byte[] packet = BkoolFactory.CreateBasicResistancePacket(new BasicResistanceParams(0));
                if (!WriteCharacteristic(characteristic,
                                         packet,
                                         BleCharacteristicWriteType.WriteWithoutResponse, (_, __, resp) =>
                                         {
                                             if (resp.IsSuccess)
                                             {
                                                 basicResistanceSent = true;
                                                 CheckAndSetState();
                                             }
                                             else
                                             {
                                                 Log.Warn("[Bkool] Failed to send initial basic resistance packet");
                                             }
                                         }))
                {
                    Log.Warn("[Bkool] Failed to initiate write for basic resistance packet");
                }
            }
        }

        /// <summary>
        /// Built fresh from settings on every call, so changed settings show up as a mismatch with
        /// the cached configuration.
        /// </summary>
        protected UserConfigurationParams CreateUserConfigurationParams()
        {
            return new UserConfigurationParams(settings);
        }

        private bool NeedSendUserConfigurationParams()
        {
            // With no request from the device, nothing is resent, even if settings changed since
            // the last send.
            if (!userWeightNeeded)
            {
                return false;
            }

            // A device request with unchanged settings finds an equal cache and sends nothing.
            bool result = !(CreateUserConfigurationParams().Equals(userConfigurationOnDevice));
            Log.Warn("[Bkool] Need config: request={Weight}, force={ForceInit}", userWeightNeeded, result);
            return result;
        }

        private bool SendTargetPower(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
        {
            // Same pass chain as SendSimParams, with two steps: configuration, then the power
            // packet.
            if (NeedSendUserConfigurationParams())
            {
                bool result = TrySendUserConfigWithCallback(CreateUserConfigurationParams(), characteristic, success =>
                {
                    if (success)
                    {
                        SendTargetPower(command, characteristic, powerParams);
                    }
                    else
                    {
                        RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                    }
                });

                if (!result)
                {
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                }

                return result;
            }

            // Compared with the cached power. The callback caches it, drops the sim cache and
            // clears simParamsActive, which stops power correction in magnitude notifications.
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                bool result = WriteControlResistance(characteristic, BkoolFactory.CreatePowerPacket(powerParams),
                                         BleCharacteristicWriteType.WriteWithoutResponse, (_, __, ___) =>
                                         {
                                             targetPowerOnDevice = powerParams;
                                             targetSimParamsOnDevice = null;
                                             RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice.Power);
                                             simParamsActive = false;
                                         });

                if (!result)
                {
                    RemoveAndInvokeCommandFailure(command, characteristic, CommandResponseCode.OperationFailed);
                    Log.Debug("[Bkool] Failed to write target power packet to characteristics");
                }

                return result;
            }

            // Power already matches the cache, so the cached value is reported without a write.
            RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice.Power);
            simParamsActive = false;
            return true;
        }
    }
}
