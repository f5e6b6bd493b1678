/*
 * Simulates a training sensor in memory. The constructor records a default sample for every
 * supported attribute except None and starts a timer. From 2 s on, the timer ticks each second: a
 * device that is not Disconnected and has a valid positive signal strength becomes Connected, and
 * each attribute takes one bounded random step that is stored as a new sample and raised through
 * sampleChanged. Roll-down calibration queries are answered from fields held here. Hardware
 * details are added to the builder over about 17 seconds before DeviceInfo is rebuilt, and Release
 * stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Device.Calibration;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Utils.Threading;
using NLog;

namespace Sydenor.Backend.Device.Simulator
{
    public class SimulatorDevice : BaseDevice
    {

        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Evaluated once when the type initializes, so later changes to the log level or the
        /// config flag do not affect this class.
        /// </summary>
        private static readonly bool Debug = Log.IsDebugEnabled && AppConfig.Devices.DebugAnyDeviceAdapter;
        private Timer timer = null;

        /// <summary>
        /// Centre of the simulated power band and of the running-pod speed band; zero or below
        /// makes every non-heart-rate attribute reset to its default on each tick.
        /// </summary>
        public int PowerSeed { get; set; }
        public bool ConstantPower { get; set; }
        private readonly Random randomGenerator = null;
        private readonly Dictionary<SydenorAttribute, TrainingSample> values = new Dictionary<SydenorAttribute, TrainingSample>();
        /// <summary>
        /// Starts as NotCalibrated; within this class only the InProgress speed branch changes it,
        /// setting it to Success once speed reaches zero.
        /// </summary>
        private RollDownCalibrationStatus                           calibrationStatus = RollDownCalibrationStatus.NotCalibrated;
        /// <summary>
        /// The same object is returned for the parameters query, and its 10 to 15 speed window is
        /// the range the WarmUp and Initializing branches clamp into.
        /// </summary>
        private readonly KeepSpeedCalibrationParameters             calibrationParams = new KeepSpeedCalibrationParameters(requiredSpeedMin: 10, requiredSpeedMax: 15, requiredTime: TimeSpan.FromSeconds(10));

        public SimulatorDevice(DeviceInfo info, IDeviceEnvironment settings, ICommandTransformer commandTransformer, IEventAggregator messenger = null, CommandType supportedCommands = CommandType.None, int powerSeed = 150)
            : base(info, settings, commandTransformer, messenger)
        {

            this.PowerSeed = powerSeed;

            foreach (SydenorAttribute attr in DeviceInfo.SupportedAttributes)
            {
                if (attr == SydenorAttribute.None)
                {
                    continue;
                }
                RecordValue(attr, attr.DefaultValue());
            }

            // Until Release disposes it, this timer keeps firing even while the device is
            // Disconnected; the callback just returns early on those ticks.
            this.timer = new Timer((System.Threading.TimerCallback)new UITimerCallbackMonitor(TimerCallback), null, 2000, 1000);

            this.randomGenerator = new Random();

            DeviceInfoBuilder = new DeviceInfo.DeviceInfoBuilder(ConnectionInterface.Simulator, DeviceInfo.Address)
                .WithName("Simulator")
                .WithAttributes(DeviceInfo.SupportedAttributes)
                .WithSourceTypes(DeviceInfo.SupportedSourceTypes)
                .WithSupportedCommand(supportedCommands);

            // Started without awaiting, so the constructor returns at once; DeviceInfo is replaced
            // only when the whole sequence finishes, about 17 s later.
            FillDeviceHwInfo().AsyncCall();
        }

        /// <summary>
        /// Handles only the four command types below and returns false for every other one. The
        /// three calibration queries reply Success through the command's action, while
        /// SetTargetGear succeeds only if its parameter reads as a TargetGearParameter, and it
        /// invokes nothing.
        /// </summary>
        protected override bool SendCommandCore(Command command)
        {
            switch (command.Type)
            {
                case CommandType.SetTargetGear:
                    return command.GetTypedParam<TargetGearParameter>(out _);

                case CommandType.GetRollDownCalibrationStatus:
                    command.InvokeAction(CommandResponseCode.Success, calibrationStatus);
                    return true;

                case CommandType.GetRollDownCalibrationParameters:
                    command.InvokeAction(CommandResponseCode.Success, calibrationParams);
                    return true;

                case CommandType.GetRollDownCalibrationType:
                    command.InvokeAction(CommandResponseCode.Success, RollDownCalibrationType.KeepSpeed);
                    return true;
            }

            return false;
        }

        protected override DeviceInfo.DeviceInfoBuilder DeviceInfoBuilder { get; }

        protected internal override void Release()
        {
            timer.Dispose();
            timer = null;

            if (Debug)
            {
                Log.Debug("Device {Device} [{DeviceAddress}] destroyed!", Name, DeviceInfo.Address);
            }
            base.Release();
        }

        public override TrainingSample CurrentValue(SydenorAttribute attribute)
        {
            // An attribute with no recorded sample yields the dictionary's default, which
            // UpdateAttributeValue treats as 0.
            return values.GetValueOrDefault(attribute);
        }

        public override CommandType SupportedCommands => DeviceInfo.SupportedCommands;

        public void Connect()
        {
            ConnectionStatus = DeviceConnectionStatus.Connecting;
        }

        public void Disconnect()
        {
            ConnectionStatus = DeviceConnectionStatus.Disconnected;
        }

        private void TimerCallback(object state)
        {
            if (timer == null)
            {
                return;
            }

            if (ConnectionStatus == DeviceConnectionStatus.Disconnected)
            {
                return;
            }

            // The reading must pass the validity check and be above 0; otherwise status drops back
            // to Connecting and this tick produces no samples.
            bool isSignalStrengthValid = SignalStrength.IsValid(SignalStrength, null, null) && SignalStrength.Value > 0;

            if (isSignalStrengthValid == false)
            {
                ConnectionStatus = DeviceConnectionStatus.Connecting;
                return;
            }

            ConnectionStatus = DeviceConnectionStatus.Connected;

            foreach (SydenorAttribute oAttribute in DeviceInfo.SupportedAttributes)
            {
                if (oAttribute == SydenorAttribute.None)
                {
                    continue;
                }
                RecordValue(oAttribute, UpdateAttributeValue(oAttribute));
            }
        }

        /// <summary>
        /// Takes one random step from the attribute's current value and clamps the result to that
        /// attribute's band. Random.Next excludes its upper bound, so Next(-3, 4) gives -3 to 3,
        /// Next(-10, 9) gives -10 to 8, Next(-1, 1) gives -1 or 0 and Next(-2, 0) gives -2 or -1.
        /// </summary>
        private double UpdateAttributeValue(SydenorAttribute attr)
        {
            // A missing sample or a NaN value restarts the walk from 0, and the clamps below then
            // lift it into each band.
            double value = CurrentValue(attr)?.Value ?? 0;

            if (double.IsNaN(value))
            {
                value = 0;
            }

            if (attr == SydenorAttribute.HeartRate)
            {
                value = (value + randomGenerator.Next(-3, 4)).Clamp(70, 210);
                return value;
            }

            // Returning here also bypasses the throwing default case, so when PowerSeed is zero or
            // below, unsupported attributes do not throw.
            if (PowerSeed <= 0)
            {
                value = attr.DefaultValue();
                return value;
            }

            switch (attr)
            {
                case SydenorAttribute.Power:
                    // With ConstantPower set, the value is exactly PowerSeed. Otherwise the band
                    // for PowerSeed 150 is 120 to 180: a start value of 0 plus a step of -10 to 8
                    // clamps to 120, and later ticks wander inside the band.
                    value = ConstantPower ? Math.Max(0, PowerSeed) : (value + randomGenerator.Next(-10, 9)).Clamp(Math.Max(0, PowerSeed - 30), PowerSeed + 30);
                    break;
                case SydenorAttribute.Cadence:
                    value = (value + randomGenerator.Next(-3, 4)).Clamp(40, 70);
                    break;

                case SydenorAttribute.Speed:
                    switch (calibrationStatus)
                    {
                        case RollDownCalibrationStatus.WarmUp:
                            // Inside the window the step is -1 or 0, so speed holds or drifts down
                            // toward 10. Outside the window it changes by -1 to 2 per tick within
                            // 3 to 15; for example, a speed of 0 clamps to 3.
                            if (calibrationParams.RequiredSpeedMin <= value && value <= calibrationParams.RequiredSpeedMax)
                            {
                                value = (value + randomGenerator.Next(-1, 1)).Clamp(calibrationParams.RequiredSpeedMin, calibrationParams.RequiredSpeedMax);
                            }
                            else
                            {
                                value = (value + randomGenerator.Next(-1, 3)).Clamp(3, 15);
                            }
                            break;

                        case RollDownCalibrationStatus.Initializing:
                            // Clamping to the window makes any speed outside 10 to 15 jump at once
                            // to the nearest edge; for example, 5 becomes 10.
                            value = (value + randomGenerator.Next(-1, 1)).Clamp(calibrationParams.RequiredSpeedMin, calibrationParams.RequiredSpeedMax);
                            break;

                        case RollDownCalibrationStatus.InProgress:
                            // Speed falls by 1 or 2 each tick and is clamped at 0; the tick after
                            // it reaches 0 sets the status to Success.
                            if (value < 0.1)
                            {
                                value = 0;
                                calibrationStatus = RollDownCalibrationStatus.Success;
                            }
                            else
                            {
                                value = (value + randomGenerator.Next(-2, 0)).Clamp(0, calibrationParams.RequiredSpeedMax);
                            }
                            break;

                        // NotCalibrated, Success and any other status use the normal walk:
                        // running-pod devices step within the PowerSeed band, and all others step
                        // by -2 to 2 within 3 to 15.
                        default:
                            if (DeviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RunningSpeed))
                            {
                                // if it is running pod, speed is in meters / second ... we woud like to have in kph
                                const double RUNNING_POD_MEAS_COEF = 1.0 / 50; // ten steps/m * 5 m/s => 50 m/s => will be converted to values from 0.1 m/s up to 5 m/s
                                // The value is scaled by 50 into the PowerSeed band and back
                                // again, so for PowerSeed 150 the band of 120 to 180 becomes
                                // speeds of 2.4 to 3.6.
                                value = RUNNING_POD_MEAS_COEF * (value / RUNNING_POD_MEAS_COEF + randomGenerator.Next(-10, 9)).Clamp(Math.Max(0, PowerSeed - 30), PowerSeed + 30);
                            }
                            else
                            {
                                value = (value + randomGenerator.Next(-2, 3)).Clamp(3, 15);
                            }

                            break;
                    }
                    break;

                case SydenorAttribute.PowerBalance:

                    value = (value + randomGenerator.Next(-3, 4)).Clamp(30, 70);
                    break;

                default:
                    // Any other supported attribute throws from the timer callback.
                    throw new ArgumentException($"Unsupported attribute {attr}");
            }

            return value;
        }

        private void RecordValue(SydenorAttribute type, double value)
        {
            // Each sample is stamped with Clock.Now and replaces the previous one for that
            // attribute, so only the latest value is kept.
            TrainingSample sample = new TrainingSample(type, value, Clock.Now);

            values[type] = sample;
            // This also runs for the default samples during construction, before any handler can
            // be added from outside.
            sampleChanged?.Call(this, sample);
        }


        /// <summary>
        /// Each builder call lands after its delay, but DeviceInfo itself stays unchanged until
        /// Build runs at the end.
        /// </summary>
        private async Task FillDeviceHwInfo()
        {
            await Task.Delay(TimeSpan.FromSeconds(5d));
            DeviceInfoBuilder.WithManufacturer("Sydenor Hw Division");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithLocation("Vimperk");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithSerial("13579");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithModel("Sydenor Simulator");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithSwRevision("0.9.9 alfa");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithHwRevision("0.0.1 beta");

            await Task.Delay(TimeSpan.FromSeconds(2));
            DeviceInfoBuilder.WithFwRevision("1.2.3");
            DeviceInfo = DeviceInfoBuilder.Build();
        }

    }
}
