/*
 * Controls an Elite trainer service over BLE: target power and simulation commands are written to
 * one characteristic and the system weight to another. SendCommand hands each command to
 * ProcessBasicCommand with a converter from its payload and one of the Send methods below. A
 * simulation command is preceded by a weight command whenever the weight cached for the device
 * differs from one built from the current settings. The on-device fields cache what was last
 * written, so a send method can skip a repeated write and answer the command at once.
 */
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Characteristic;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using PeldaRia.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ble.Elite
{
    public class EliteService : BleService
    {
        BleCharacteristicInfo eliteSystemWeightCharacteristic;
        BleCharacteristicInfo eliteBreakCharacteristic;

        /// <summary>
        /// Null until the first weight write completes, so the first NeedsSendWeight check always
        /// asks for a send.
        /// </summary>
        SystemWeightParams systemWeightOnDevice;

        /// <summary>
        /// After any completed resistance write only one of these two is set: each write callback
        /// stores its own value and clears the other.
        /// </summary>
        PowerParams targetPowerOnDevice;
        SimModeParams targetSimModeOnDevice;

        public EliteService(BleServiceInfo serviceInfo, IDeviceEnvironment settings, IBleHwInterface hwInterface,
            ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated
        )
            : base(serviceInfo, settings, hwInterface, serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
        }

        public override bool SendCommand(Command command)
        {
            // A null characteristic ends the command here with false.
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic is null)
            {
                return false;
            }

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    return ProcessBasicCommand<int, PowerParams>(command, characteristic, power => new PowerParams(power), SendTargetPower);
                case CommandType.SetSimParameters:
                    // The weight is compared against a fresh SystemWeightParams built from
                    // settings, so a changed setting forces a weight write before the next
                    // simulation write.
                    if (NeedsSendWeight(systemWeightOnDevice, new SystemWeightParams(settings)))
                    {
                        // The result returned is the weight command's. The simulation command runs
                        // only from this callback and only on success; on failure the original
                        // command receives the weight response code instead.
                        return SendCommand(CommandFactory.SetSystemWeight(status => {
                            if (status.IsSuccess)
                            {
                                ProcessSimModeCommand(command, characteristic);
                            }
                            else
                            {
                                command.InvokeAction(status.ResponseCode);
                            }
                        }));
                    }

                    return ProcessSimModeCommand(command, characteristic);
                case CommandType.SetSystemWeight:
                    return ProcessBasicCommand<SystemWeightParams>(command, characteristic, () => new SystemWeightParams(settings), SendSetSystemWeight);
            }

            // Command types not handled here fall through to the base service.
            return base.SendCommand(command);
        }

        bool ProcessSimModeCommand(Command command, BleCharacteristicInfo characteristic)
        {
            return ProcessBasicCommand<SimModeParameters, SimModeParams>(command, characteristic,
                simModeParams => new SimModeParams(simModeParams, settings), SendTargetSimulation);
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            switch (type)
            {
                case CommandType.SetTargetPower:
                case CommandType.SetSimParameters:
                    // Power and simulation share the brake characteristic, so both are unavailable
                    // until it is discovered.
                    return eliteBreakCharacteristic;
                case CommandType.SetSystemWeight:
                    return eliteSystemWeightCharacteristic;
            }

            return null;
        }

        protected override void CharacteristicsDiscovered(BleResponse<List<BleCharacteristicInfo>> response)
        {
            response.Data.ForEach(characteristic =>
            {
                if (characteristic.MatchGuid(BleApi.Characteristics.EliteSystemWeight))
                {
                    AddSupportedCommand(CommandType.SetSystemWeight);
                    eliteSystemWeightCharacteristic = characteristic;
                    return;
                }
                if (characteristic.MatchGuid(BleApi.Characteristics.EliteBreak))
                {
                    AddSupportedCommand(CommandType.SetTargetPower);
                    // SetSimParameters is offered only when the weight characteristic is in the
                    // same discovery list, because a simulation command may first need a weight
                    // write.
                    if (response.Data.Any(info => info.MatchGuid(BleApi.Characteristics.EliteSystemWeight)))
                    {
                        AddSupportedCommand(CommandType.SetSimParameters);
                    }
                    eliteBreakCharacteristic = characteristic;
                    return;
                }
            });
            // The weight characteristic alone is not enough: without the brake characteristic the
            // service is marked Failed.
            if (eliteBreakCharacteristic is null)
            {
                State = ServiceState.Failed;
            }
        }

        protected override bool CheckState()
        {
            return eliteBreakCharacteristic != null;
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private static bool NeedsSendWeight(SystemWeightParams actual, SystemWeightParams newValue)
        {
            // Static object.Equals returns false when one side is null, so a null cached weight
            // never matches a new value.
            return !Equals(actual, newValue);
        }

        bool SendSetSystemWeight(Command command, BleCharacteristicInfo characteristic, SystemWeightParams systemWeightParams)
        {
            if (NeedsSendWeight(systemWeightOnDevice, systemWeightParams))
            {
                return WriteCharacteristic(characteristic, EliteFactory.SetSystemWeightPacket(systemWeightParams),
                    BleCharacteristicWriteType.WriteWithResponse,
                    (hw, info, response) =>
                    {
                        systemWeightOnDevice = systemWeightParams;
                        // The command taken from this characteristic's queue must be the one that
                        // started the write. On a mismatch a single warning is logged and the
                        // command gets no answer.
                        if (command is null || command != GetAndRemoveCommand(characteristic)?.Command)
                        {
                            Log.Once(this)?.Warn("{Name} Mismatch command send weight", nameof(EliteService));
                            return;
                        }
                        command.InvokeSuccessAction();
                    }
                );
            }
            // Nothing to write, so the command is completed at once and the call reports success.
            RemoveAndInvokeCommandSuccess(command, characteristic);
            return true;
        }

        bool SendTargetPower(Command command, BleCharacteristicInfo characteristic, PowerParams powerParams)
        {
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                return WriteControlResistance(characteristic, EliteFactory.SetPowerPacket(powerParams),
                    (source, info, response) =>
                    {

                        // Storing power and clearing the simulation cache keeps the cache
                        // describing only the mode last written.
                        targetPowerOnDevice = powerParams;
                        targetSimModeOnDevice = null;
                        command.InvokeSuccessAction(targetPowerOnDevice?.Power);
                    });
            }
            // With no write needed, the cached power is reported as the result.
            RemoveAndInvokeCommandSuccess(command, characteristic, targetPowerOnDevice?.Power);
            return true;
        }

        bool SendTargetSimulation(Command command, BleCharacteristicInfo characteristic, SimModeParams simModeParams)
        {
            if (NeedsSendResistance(targetSimModeOnDevice, simModeParams))
            {
                return WriteControlResistance(characteristic, EliteFactory.SetSimPacket(simModeParams),
                    (source, info, response) =>
                    {

                        // Clearing the power cache mirrors SendTargetPower, so only the simulation
                        // values remain recorded.
                        targetPowerOnDevice = null;
                        targetSimModeOnDevice = simModeParams;
                        command.InvokeSuccessAction(SimModeParamsOnDevice());
                    });
            }
            RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
            return true;
        }

        /// <summary>
        /// Builds the command result from the cached slope and wind coefficient, which reflect what
        /// was last written to the device.
        /// </summary>
        SimModeParameters SimModeParamsOnDevice()
        {
            return new SimModeParameters(targetSimModeOnDevice.Slope, targetSimModeOnDevice.WindResistanceCoefficient);
        }
    }
}
