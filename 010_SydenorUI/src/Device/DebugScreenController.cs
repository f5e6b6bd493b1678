/*
 * Drives the debug screen by holding a target power in watts and a target slope fraction, and
 * resending one of them to the bike's resistance controller about once a second. Start closes the
 * screen when there is no resistance device, otherwise sends the starting 100 W target and lists
 * the Bluetooth bike controllable priorities. Update rebuilds every readout each frame from the
 * device and the shifting controller. The screen's buttons call AddPower, AddSlope and the gear
 * methods, and AddPower and AddSlope also choose which target the resend uses.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.User;
using Sydenor.UI.Common.Screens;
using Time = UnityEngine.Time;

namespace Sydenor.UI.Device
{
    public class DebugScreenController: AppScreenController
    {
        private DebugScreen screen;
        private DeviceSetManager deviceSetManager;

        /// <summary>
        /// Starting power target in watts, sent once in Start.
        /// </summary>
        private int targetPower = 100;
        /// <summary>
        /// Stored as a fraction, so 0.05 shows as "5%".
        /// </summary>
        private double targetSlope;
        /// <summary>
        /// True resends targetPower, false resends targetSlope; whichever kind of button was
        /// pressed last wins.
        /// </summary>
        private bool powerMode = true;
        /// <summary>
        /// Time.time of the last send; it stays 0 when Start's send fails, so the first Update past
        /// one second sends again.
        /// </summary>
        private float resistanceSetAttemptTimestamp;

        /// <summary>
        /// Null when there is no bike device set; it is looked up again on every access rather than
        /// cached.
        /// </summary>
        private ResistanceController ResistanceController => deviceSetManager.BikeDeviceSet?.ResistanceController;
        private Backend.Device.Shifting.VirtualGearing.IShiftingController ShiftingController => deviceSetManager.BikeDeviceSet?.ShiftingController;
        private RiderPhysics physicalModel; 

        private BaseDevice Device => ResistanceController?.Device;

        protected override void Awake()
        {
            base.Awake();

            var user = IoC.Get<IUserProfileManager>().GetUser();
            // Built from the user's weight with default road properties; used only as the model
            // passed to SetTargetSlope.
            physicalModel = new RiderPhysics(user.Weight, BikePhysicalModelProperties.DefaultRoad);
            deviceSetManager = IoC.Get<DeviceSetManager>();
            SetCrashHandlerScreenName("device_debug");
        }

        protected override void Start()
        {
            base.Start();

            screen = GetComponent<DebugScreen>();
            
            // Device is null when the bike set, its resistance controller or that controller's
            // device is missing.
            if (Device == null)
            {
                log.Warn("Device not set or not connected, exiting Debug screen");
                screen.Close();
                return;
            }
            
            // False both when the controller is null and when the call reports failure; only a
            // successful send records the timestamp.
            var isSet = ResistanceController?.SetTargetPower(targetPower) ?? false;
            
            if (isSet)
            {
                resistanceSetAttemptTimestamp = Time.time;
            }

            var priorities = Backend.Settings.AppConfig.Devices.BleBikeControllablePriorities;
            // Only reports whether the config value is empty; the lines listed come from
            // BleApiPriorities.
            priorities = string.IsNullOrEmpty(priorities) ? "default" : "custom";
            screen.SetPriorities($"Bike Controllable priorities ({priorities}):\n" +
                                 string.Join("\n", BleApiPriorities.BikeControllablePriorities.Select(guid => guid.ToLogString())));
        }

        protected void Update()
        {
            // Skipping the frame also keeps the later direct uses of ResistanceController from
            // being reached while it is null.
            if (Device == null)
            {
                return;
            }
            var info = $"{Device?.Name}\n";
            info += $"Status: {Device?.ConnectionStatus}\n";
            info += $"Supported: {Device?.SupportedCommands}\n";

            if (Device is BleDevice deviceBle && deviceBle.RequiresStartTrainingSession())
            {
                info += "Requires training session start\n";
            }

            info += $"Cadence: {Device?.CurrentValue(SydenorAttribute.Cadence)?.Value}";
            screen.SetDeviceInfo(info);
            
            screen.SetCurrentPower($"{Device?.CurrentValue(SydenorAttribute.Power)?.Value} W");
            screen.SetTargetPower($"{targetPower} W");
            // "#0.#" keeps one decimal at most: 0.035 shows as "3.5%" and 0 as "0%".
            screen.SetTargetSlope($"{targetSlope * 100:#0.#}%");
            
            if (ShiftingController != null)
            {
                // Gear controls appear only when a shifting controller exists and the resistance
                // controller supports virtual gearing.
                screen.ShowVirtualGears(ResistanceController.SupportVirtualGearing);
                screen.SetTargetGear(ShiftingController.SequentialIndex, ShiftingController.CurrentGear.GearRatio);
            }
            else
            {
                screen.ShowVirtualGears(false);
            }
            
            // rewrite resistance every 1 sec
            if (Time.time - resistanceSetAttemptTimestamp > 1)
            {
                // Resending each second repeats the same target rather than only sending on
                // clicks.
                if (powerMode)
                {
                    ResistanceController.SetTargetPower(targetPower);
                }
                else
                {
                    // In slope mode the current gear is sent before the slope, with the physics
                    // model and the literal arguments 0 and 1.
                    ShiftingController?.SendCurrentGearToDevice();
                    ResistanceController.SetTargetSlope(physicalModel, targetSlope, 0, 1);
                }
                resistanceSetAttemptTimestamp = Time.time;
            }
        }

        public void IncreaseGearRation()
        {
            // Bound to the screen's plus button; does nothing when there is no shifting
            // controller.
            ShiftingController?.ApplyShift(ShiftAction.GearEasier);
        }

        public void DecreaseGearRation()
        {
            ShiftingController?.ApplyShift(ShiftAction.GearHarder);
        }

        public void AddPower(int increment)
        {
            // No range check here: ten minus clicks from 100 W give 0 W, which the next resend
            // passes on unchanged.
            targetPower += increment;
            powerMode = true;
        }
        
        public void AddSlope(double increment)
        {
            targetSlope += increment;
            // The new slope reaches the device at the next resend, up to about a second later.
            powerMode = false;
        }
    }
}
