/*
 * Wraps a single controllable trainer and turns training requests into device commands: target
 * slope in Sim mode, target power in Erg mode, target gear, disabling virtual shifting, and start,
 * pause, resume and stop. The constructor rejects devices without the CyclingControllable source
 * type. ResistanceMode records the mode of the last slope or power request that passed the
 * connection and support checks. Gear and virtual-shifting requests are accepted only while that
 * mode is Sim, so SetTargetSlope must have run before them. Release and disposal reset the mode to
 * None, which raises ResistanceModeChanged.
 */
using System;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Training.Physics;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device
{
    /// <summary>
    ///     Класс контроллера сопротивления.
    ///     Управляет режимом работы устройства
    ///     и его сопротивлением
    /// </summary>
    public class ResistanceController : SingleDeviceWrapper, IResistanceGearTarget
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Changed only through the ResistanceMode setter, so that every change raises the event.
        /// </summary>
        private ResistanceMode resistanceMode;

        /// <summary>
        ///     Событие изменения режима сопротивления.
        /// </summary>
        [PublicAPI]
        public event Action<ResistanceMode> ResistanceModeChanged;
        
        public ResistanceController(BaseDevice device) 
            : base(device)
        {
            // SupportedSourceTypes is tested as a flag set, so a device that also reports other
            // source types is still accepted.
            if (!Device.DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable))
            {
                throw new ArgumentException("Device does not support resistance control");
            }
        }

        /// <summary>
        ///     Режим сопротивления устройства.
        /// </summary>
        [PublicAPI]
        public ResistanceMode ResistanceMode
        {
            get => resistanceMode;
            private set
            {
                // The event fires only on a real change. Repeated SetTargetPower calls raise it
                // once, on the switch to Erg.
                if (resistanceMode == value)
                {
                    return;
                }

                resistanceMode = value;
                ResistanceModeChanged?.Invoke(resistanceMode);
            }
        }

        /// <inheritdoc cref="SingleDeviceWrapper.Type"/>
        public override SourceDeviceType Type => SourceDeviceType.ResistanceController;

        /// <summary>
        ///     Устройство поддерживает установку заданной мошности.
        /// </summary>
        [PublicAPI]
        public bool SupportTargetPowerMode => Device.SupportsCommands(CommandType.SetTargetPower);

        /// <summary>
        ///     Устройство поддерживает установку заданного наклона дороги.
        /// </summary>
        [PublicAPI]
        public bool SupportTargetSlopeMode => Device.SupportsCommands(CommandType.SetSimParameters);

        /// <summary>
        ///     Устройство поддерживает переключения скоростей.
        /// </summary>
        [PublicAPI]
        public bool SupportTargetGear => Device.SupportsCommands(CommandType.SetTargetGear);

        /// <summary>
        ///     Устройство поддерживает переключения скоростей.
        /// </summary>
        [PublicAPI]
        public bool HasShiftingIndicator => Device.SupportsCapability(DeviceCapability.InternalShifting);

        /// <summary>
        ///     Устройство поддерживает виртуальные передачи.
        /// </summary>
        public bool SupportVirtualGearing => SupportTargetGear || HasShiftingIndicator;

        /// <summary>
        /// Устанавливает целевые параметры сопростивления.
        /// </summary>
        public bool SetTargetSlope(RiderPhysics model, double slope, double draftingFactor, double frc = 1, bool flattenSlope = true)
        {
            // A missing or disconnected device yields false with no log. The null-conditional also
            // covers a null Device.
            if (Device?.ConnectionStatus != DeviceConnectionStatus.Connected)
            {
                return false;
            }
            
            if (!SupportTargetSlopeMode)
            {
                Log.Warn("Device [{@Device}], does not support set target slope command. Supported commands [{Commands}]", Device, Device.SupportedCommands);
                return false;
            }

            // The mode is switched to Sim before the command is sent, so it stays Sim even when
            // SendCommand returns false.
            ResistanceMode = ResistanceMode.Sim;
            
            if (flattenSlope)
            {
                slope = RiderPhysics.FlattenSlope(slope);
            }

            // The drag value is computed from the possibly flattened slope, before the frc scaling
            // below changes the slope.
            var cw = model.GetCw(slope, draftingFactor);

            // frc scales uphill slopes by frc and flat or downhill slopes by 2 - frc. With frc
            // 0.5, slope 4 becomes 2 and slope -4 becomes -6. With the default frc 1, slope is
            // unchanged.
            if (slope > 0)
            {
                slope *= frc;
            }
            else
            {
                slope *= 2 - frc;
            }

            // The drag value is scaled by frc as well, so frc affects both parameters sent to the
            // device.
            var simWorkoutParameters = new SimModeParameters(slope, frc * cw);
            var command = CommandFactory.SetSimModeParam(simWorkoutParameters);
            return Device.SendCommand(command);
        }

        /// <summary>
        /// Устанавливает заданую мощность для устройства.
        /// </summary>
        public bool SetTargetPower(double power)
        {
            if (Device?.ConnectionStatus != DeviceConnectionStatus.Connected)
            {
                return false;
            }
            
            if (!SupportTargetPowerMode)
            {
                Log.Warn("Device [{@Device}], does not support set target power command. Supported commands [{Commands}]", Device, Device.SupportedCommands);
                return false;
            }

            // The mode is set to Erg before sending, so it holds even if the command fails.
            ResistanceMode = ResistanceMode.Erg;
            
            // The cast truncates toward zero, so 250.9 becomes 250.
            var command = CommandFactory.SetTargetPower((int)power);
            return Device.SendCommand(command);
        }

        [PublicAPI]
        public bool DisableVirtualShifting(IVirtualGearManager gearManager)
        {
            // The support check comes first. If the device lacks DisableVirtualGear, or Device is
            // null, the default gear ratio is sent through SetTargetGear instead. That path
            // applies its own connection, support and Sim-mode checks.
            if (Device?.SupportsCommands(CommandType.DisableVirtualGear) != true)
            {
                Log.Debug("DisableVirtualShifting not supported [{@Device}], sending default gear", Device);
                return SendDefaultGear(gearManager);
            }

            if (Device?.ConnectionStatus != DeviceConnectionStatus.Connected)
            {
                Log.Info("DisableVirtualShifting ignored for device [{@Device}] because it is not connected", Device);
                return false;
            }
            
            // Virtual shifting is only disabled while in Sim mode. In Erg or None the call returns
            // false.
            if (ResistanceMode != ResistanceMode.Sim)
            {
                Log.Info("DisableVirtualShifting ignored for device [{@Device}] because current resistance mode is {Mode} (expected {ExpectedMode})", Device, ResistanceMode, ResistanceMode.Sim);
                return false;
            }

            var command = CommandFactory.DisableVirtualGear();
            if (Device?.SendCommand(command) != true)
            {
                Log.Warn("DisableVirtualShifting command failed for device [{@Device}]", Device);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Uses the default ratio of the gear manager's current gear set. A null manager is logged
        /// and yields false.
        /// </summary>
        bool SendDefaultGear(IVirtualGearManager gearManager)
        {
            if (gearManager == null)
            {
                Log.Error("SendDefaultGear failed. Parameter '{ParameterName}' is null", nameof(gearManager));
                return false;
            }

            return SetTargetGear(new TargetGearParameter(gearManager.GetGearSet().DefaultRatio));
        }
        
        /// <inheritdoc cref="IResistanceGearTarget.SetTargetGear"/>
        public bool SetTargetGear(TargetGearParameter parameter)
        {
            // Checks run in order: connection, gear support, Sim mode, then a null parameter. A
            // null parameter sent in Erg mode therefore logs the mode warning rather than the null
            // error.
            if (Device?.ConnectionStatus != DeviceConnectionStatus.Connected)
            {
                return false;
            }
            
            if (!SupportTargetGear)
            {
                Log.Warn("Device [{@Device}], does not support set target gear command. Supported commands [{Commands}]", Device, Device.SupportedCommands);
                return false;
            }
            
            if (ResistanceMode != ResistanceMode.Sim)
            {
                Log.Warn("SetTargetGear ignored for device [{@Device}] because current resistance mode is {Mode} (expected {ExpectedMode})", Device, ResistanceMode, ResistanceMode.Sim);
                return false;
            }
            
            if (parameter == null)
            {
                Log.Error("SetTargetGear failed. Parameter '{ParameterName}' is null", nameof(parameter));
                return false;
            }

            if (!Device.SendCommand(CommandFactory.SetTargetGear(parameter)))
            {
                // A failed send is logged only while the device still reports connected. The
                // method returns false either way.
                if (Device.IsConnected)
                {
                    Log.Warn("Failed to set target gear ratio {GearRatio}", parameter.GearRatio);    
                }
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Unlike the methods above, the training commands skip connection and support checks and
        /// return SendCommand's result directly.
        /// </summary>
        public bool StartTraining()
        {
            return Device.SendCommand(CommandFactory.StartTraining());
        }

        public bool PauseTraining()
        {
            return Device.SendCommand(CommandFactory.PauseTraining());
        }

        public bool ResumeTraining()
        {
            return Device.SendCommand(CommandFactory.ResumeTraining());
        }

        public bool StopTraining(Action onComplete = null)
        {
            // The wrapper drops the callback argument and invokes onComplete when the command's
            // completion callback runs.
            var command = CommandFactory.StopTraining(_ => { onComplete?.Invoke(); });
            return Device.SendCommand(command);
        }

        protected internal override void Release()
        {
            // After the base release, managed disposal runs as well, so releasing the controller
            // also resets its mode.
            base.Release();
            DoDisposeManaged();
        }

        protected override void DoDisposeManaged()
        {
            // Setting None raises ResistanceModeChanged if the mode was Sim or Erg, before the
            // base class does its own cleanup.
            ResistanceMode = ResistanceMode.None;
            base.DoDisposeManaged();
        }
    }
}
