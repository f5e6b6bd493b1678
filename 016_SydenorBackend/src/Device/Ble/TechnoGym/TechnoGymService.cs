/*
 * Drives a TechnoGym trainer over one BLE characteristic. Target power and simulation commands are
 * both written to the simulation characteristic found during discovery, and the service is ready
 * only if that characteristic exists. SendCommand checks a command, converts its payload into
 * PowerParams or SimModeParams and hands it to the matching sender. Each sender remembers what was
 * last written, and writing one mode clears the other's record. Commands complete through
 * RemoveAndInvokeCommandSuccess, either in the write callback or straight away when no write is
 * needed.
 */
using System;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Service;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using System.Linq;


namespace Sydenor.Backend.Device.Ble.TechnoGym
{
    public class TechnoGymService : BleService
    {
        /// <summary>
        /// Set only in CharacteristicsDiscovered; null means the device lacks it, and CheckState
        /// then reports failure.
        /// </summary>
        private BleCharacteristicInfo stSimCharacteristic;

        /// <summary>
        /// These hold the last power and sim params confirmed written. At most one is non-null,
        /// because each write callback clears the other.
        /// </summary>
        private PowerParams targetPowerOnDevice = null;

        private SimModeParams targetSimModeOnDevice = null;

        private static readonly ILogger Log = SydenorLogger.GetLogger();


        /// <summary>
        /// Debug logging needs both the logger's debug level and the TechnoGym debug setting.
        /// </summary>
        private static bool Debug
        {
            get { return Log.IsDebugEnabled && AppConfig.Devices.DebugBleTechnogym; }
        }


        public TechnoGymService(BleServiceInfo serviceInfo, IDeviceEnvironment settings,
            IBleHwInterface hwInterface, ServiceStateChanged serviceStateChanged,
            ServiceCapabilitiesUpdated serviceCapabilitiesUpdated) : base(serviceInfo, settings, hwInterface,
            serviceStateChanged, serviceCapabilitiesUpdated, FixType.None)
        {
            if (Debug)
                Log.Debug("[{Device}] Initializing service", serviceInfo.ToLogObject());

            // Both command types are registered in one call by combining their flags.
            AddSupportedCommand(CommandType.SetTargetPower | CommandType.SetSimParameters);
        }

        public override bool SendCommand(Command command)
        {
            if (Debug)
                Log.Debug("[{Device}] / Send command requested: {CommandType}", ServiceInfo.ToLogObject(), command.Type);

            // A null characteristic means the command can't be sent now, and the method reports
            // false.
            var characteristic = CheckServiceCanSendCommand(command);
            if (characteristic == null)
                return false;

            if (Debug)
                Log.Debug("[{Device}] / Ready to send command: {CommandType}", characteristic.ToLogObject(), command.Type);

            switch (command.Type)
            {
                case CommandType.SetTargetPower:
                    // ProcessBasicCommand gets a converter from the command payload to params and
                    // the sender that writes them.
                    return ProcessBasicCommand(command, characteristic, (int power) => new PowerParams(power), SendTargetPower);
                case CommandType.SetSimParameters:
                    return ProcessBasicCommand(command, characteristic,
                        (SimModeParameters simParams) => new SimModeParams(simParams, settings), SendTargetSlope);
                default:
                    // Other command types go to the base service unchanged.
                    return base.SendCommand(command);
                    
            }
        }

        protected override void CharacteristicsDiscovered(BleResponse<System.Collections.Generic.List<BleCharacteristicInfo>> response)
        {
            // Only the first characteristic matching the simulation id is kept, and State is
            // derived from it at once.
            stSimCharacteristic = response.Data.FirstOrDefault(ch => ch.Id.Equals(BleApi.Characteristics.TechnoGymStSimulation));
            State = CheckState() ? ServiceState.Ready : ServiceState.Failed;

            if (Debug)
            {
                if (State == ServiceState.Ready)
                    Log.Debug("[{Device}] / Service ready", ServiceInfo.ToLogObject());
                else
                    Log.Debug("[{Device}] / Service failed, missing required characteristic {TechnoGymStSimulation}", ServiceInfo.ToLogObject(), BleApi.Characteristics.TechnoGymStSimulation.ToLogString());
            }
        }

        protected override BleCharacteristicInfo GetCharacteristicForCommandType(CommandType type)
        {
            if (Debug)
                Log.Debug("[{Device}] / Getting characteristic for command: {Type}", ServiceInfo.ToLogObject(), type);

            switch (type)
            {
                // Power and simulation share the same characteristic and differ only in the packet
                // built by TechnoGymFactory.
                case CommandType.SetSimParameters:
                case CommandType.SetTargetPower:
                    return stSimCharacteristic;
                
                default:
                    return null;
            }
        }

        protected override bool CheckState()
        {
            return stSimCharacteristic != null;
        }

        private bool SendTargetSlope(Command command, BleCharacteristicInfo characteristic,
            SimModeParams simModeParams)
        {
            // The write happens only when NeedsSendResistance, given the last sim params written,
            // asks for it; otherwise the command succeeds at once with the cached values.
            if (NeedsSendResistance(targetSimModeOnDevice, simModeParams))
            {
                var data = TechnoGymFactory.SetSlopePacket(simModeParams);

                if (Debug)
                    Log.Debug("[{Device}] / Setting target slope: {Data}", ServiceInfo.ToLogObject(), data.ToHexString());

                // WriteControlResistance's result is returned now. The command completes only in
                // the callback, after the cache is updated so that SimModeParamsOnDevice reports
                // the new values.
                return WriteControlResistance(characteristic, data, (hw, info, response) =>
                {
                    if (Debug)
                        Log.Debug("[{Device}] / Written target slope: {Response}", ServiceInfo.ToLogObject(), response);

                    // Clearing the power record means a later power command is compared against
                    // null rather than a value from before the mode switch.
                    targetPowerOnDevice = null;
                    targetSimModeOnDevice = simModeParams;

                    RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
                });
            }

            RemoveAndInvokeCommandSuccess(command, characteristic, SimModeParamsOnDevice());
            return true;
        }

        private bool SendTargetPower(Command command, BleCharacteristicInfo characteristic,
            PowerParams powerParams)
        {
            // This follows the same pattern as the slope path but reports the requested power as
            // the result.
            if (NeedsSendResistance(targetPowerOnDevice, powerParams))
            {
                var data = TechnoGymFactory.SetPowerPacket(powerParams);

                if (Debug)
                    Log.Debug("[{Device}] / Setting target power: {Data}", ServiceInfo.ToLogObject(), data.ToHexString());

                return WriteControlResistance(characteristic, data, (hw, info, response) =>
                {
                    if (Debug)
                        Log.Debug("[{Device}] / Written target power: {Response}", ServiceInfo.ToLogObject(), response);

                    targetPowerOnDevice = powerParams;
                    targetSimModeOnDevice = null;

                    RemoveAndInvokeCommandSuccess(command, characteristic, powerParams.Power);
                });
            }

            RemoveAndInvokeCommandSuccess(command, characteristic, powerParams.Power);
            return true;
        }
            

        /// <summary>
        /// Rebuilds the command-level parameters from the cached slope and wind coefficient.
        /// Weight, rolling resistance and wind speed come from the environment and are not
        /// returned.
        /// </summary>
        private SimModeParameters SimModeParamsOnDevice()
        {
            return new SimModeParameters(targetSimModeOnDevice.Slope, targetSimModeOnDevice.WindResistanceCoefficient);
        }
    }
}
