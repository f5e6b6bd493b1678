/*
 * Stands in for a hardware radio adapter. A scan publishes 16 generated DeviceInfos, one every 0.2
 * s, cycling twice through eight device templates; a 60 s timeout then stops the scan unless it
 * was cancelled first. CreateDevice turns a simulator-interface DeviceInfo into a SimulatorDevice
 * whose commands come from the template matched by the number in its address, and registers it by
 * swapping in a copied dictionary. TurnOn and TurnOff change the adapter state and connect or
 * disconnect every device. A one-second timer walks each device's signal strength up and down
 * between -100 and 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using PeldaRia.Logging;
using PeldaRia.Maths;
using Sydenor.Backend.Device.Logging;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using NLog;


// ReSharper disable LocalizableElement
namespace Sydenor.Backend.Device.Simulator
{
    public class SimulatorDeviceAdapter : DeviceAdapter
    {
        /// <summary>
        /// Holds the current signal-strength step for each device address; the sign flips whenever
        /// a device hits -100 or 0, which makes the strength bounce between those bounds.
        /// </summary>
        private readonly Dictionary<string, int> simulateSignalStrengthStepDictionary = new Dictionary<string, int>();

        /// <summary>
        /// values seem to be most common for real device signal strenght readings
        /// </summary>
        public int SimulateSignalStrengthStep { get; set; } = 5;

        [ObsoleteRunningMode]
        private const DeviceSourceType RunningPodDevice = DeviceSourceType.RunningSpeed | DeviceSourceType.RunningCadence;

        [ObsoleteRunningMode]
        private const DeviceSourceType RunningPowerDevice = DeviceSourceType.RunningPower | DeviceSourceType.RunningSpeed | DeviceSourceType.RunningCadence;

        [ObsoleteRunningMode]
        private const DeviceSourceType RunningTreadmillDevice = DeviceSourceType.RunningSpeed | DeviceSourceType.RunningControllable;

        [ObsoleteRunningMode]
        private const DeviceSourceType RunningSuperDevice = DeviceSourceType.HeartRate | DeviceSourceType.RunningPower | DeviceSourceType.RunningSpeed | DeviceSourceType.RunningCadence | DeviceSourceType.RunningControllable;

        private const DeviceSourceType CyclingBikeDevice = DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower| DeviceSourceType.CyclingCadence | DeviceSourceType.CyclingControllable;

        /// <summary>
        /// Same flags as CyclingBikeDevice, plus HeartRate.
        /// </summary>
        private const DeviceSourceType CyclingDeviceSet = DeviceSourceType.CyclingPower | DeviceSourceType.CyclingSpeedToPower | DeviceSourceType.HeartRate | DeviceSourceType.CyclingCadence| DeviceSourceType.CyclingControllable;

        /// <summary>
        /// Each template holds a name, manufacturer, attributes, source types and commands.
        /// Generated device number n uses entry n modulo the entry count, and CommandsByAddress
        /// maps addresses back the same way. Reordering or adding entries therefore changes which
        /// template an existing address gets, and it also changes MaxScanDevices.
        /// </summary>
        private static readonly (string, string, IEnumerable<SydenorAttribute>, DeviceSourceType, CommandType)[] DeviceParams =
        {
            (
                "Cycling SuperDevice",
                "Sydenor",
                SuperDeviceAttributes,
                CyclingDeviceSet,
                CommandType.CyclingDevice | CommandType.GetRollDownCalibrationStatus | CommandType.GetRollDownCalibrationParameters | CommandType.GetRollDownCalibrationType
            ),
            (
                "Cycling Device",
                "EvriNia",
                FitnessDeviceAttributes,
                CyclingBikeDevice, 
                CommandType.SetTargetPower | CommandType.SetSimParameters | CommandType.GetBatteryLevel
            ),
            (
                "Cycling Power Device",
                "SportSoft",
                new HashSet<SydenorAttribute> {SydenorAttribute.Power},
                DeviceSourceType.CyclingPower,
                CommandType.GetBatteryLevel | CommandType.GetSensorLocation
            ),
            (
                "Cycling Speed Device",
                "Vim.Perk",
                new HashSet<SydenorAttribute> {SydenorAttribute.Speed},
                DeviceSourceType.CyclingSpeedToPower,
                CommandType.GetBatteryLevel | CommandType.GetSensorLocation
            ),
            (
                "Cycling Cadence Device",
                "Vim.Perk",
                new HashSet<SydenorAttribute> { SydenorAttribute.Cadence },
                DeviceSourceType.CyclingCadence,
                CommandType.GetBatteryLevel | CommandType.GetSensorLocation
            ),
            (
                "Cycling S&C Device",
                null,
                new HashSet<SydenorAttribute> {SydenorAttribute.Speed, SydenorAttribute.Cadence},
                DeviceSourceType.CyclingSpeedToPower | DeviceSourceType.CyclingCadence,
                CommandType.GetBatteryLevel | CommandType.GetSensorLocation
            ),
            (
                "Heart Rate Device",
                "Sydenor",
                new HashSet<SydenorAttribute> {SydenorAttribute.HeartRate},
                DeviceSourceType.HeartRate,
                CommandType.GetBatteryLevel | CommandType.GetSensorLocation
            ),
            (
                "Remote Control Device",
                "Sydenor",
                new HashSet<SydenorAttribute> {SydenorAttribute.None},
                DeviceSourceType.RemoteControl,
                CommandType.None
            ),
        };
        private static readonly int DevicesTypesCount = DeviceParams.Length;

        private static readonly TimeSpan ScanTimeout = TimeSpan.FromSeconds(60d);
        /// <summary>
        /// Two devices per template, so 8 entries give 16 scanned devices.
        /// </summary>
        private static readonly int MaxScanDevices = DevicesTypesCount * 2;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private Timer timer = null;
        private Task searchTask = null;

        private CancellationTokenSource tokenSource = null;
        /// <summary>
        /// These are expression-bodied properties rather than fields, so the DeviceParams
        /// initializer above reads them correctly even though they are declared later; each access
        /// returns a new set.
        /// </summary>
        private static IEnumerable<SydenorAttribute> SuperDeviceAttributes => new HashSet<SydenorAttribute>
        {
            SydenorAttribute.Power,
            SydenorAttribute.Speed,
            SydenorAttribute.Cadence,
            SydenorAttribute.HeartRate
        };

        private static IEnumerable<SydenorAttribute> FitnessDeviceAttributes => new HashSet<SydenorAttribute>
        {
            SydenorAttribute.Power,
            SydenorAttribute.Speed,
            SydenorAttribute.Cadence
        };

        public SimulatorDeviceAdapter(IDeviceEnvironment settings, ICommandTransformerFactory commandTransformerFactory) : base(settings, commandTransformerFactory)
        {
            // Due after 2000 ms, then every 1000 ms; DoDisposeManaged disposes it.
            this.timer = new Timer((System.Threading.TimerCallback)new UITimerCallbackMonitor(TimerCallback), null, 2000, 1000);

            // Unknown lets both TurnOn and TurnOff take effect on their first call.
            State = DeviceAdapterState.Unknown;
        }

        protected override ConnectionInterface Interface => ConnectionInterface.Simulator;

        /// <summary>
        /// Recomputed on every access, so logging follows the current log level and config flag.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugAnyDeviceAdapter;

        public void TurnOff()
        {
            CheckDisposed();

            // From NotReady this is a no-op; devices are disconnected only when the state actually
            // changes.
            if (State == DeviceAdapterState.On || State == DeviceAdapterState.Unknown)
            {
                State = DeviceAdapterState.NotReady;
                // The cast holds for entries added by CreateDevice, which stores only
                // SimulatorDevice instances.
                foreach (SimulatorDevice oDevice in DevicesInternal.Values.Cast<SimulatorDevice>())
                {
                    oDevice.Disconnect();
                }
            }
        }

        public void TurnOn()
        {
            CheckDisposed();

            if (State == DeviceAdapterState.NotReady || State == DeviceAdapterState.Unknown)
            {
                State = DeviceAdapterState.On;
                foreach (SimulatorDevice oDevice in DevicesInternal.Values.Cast<SimulatorDevice>())
                {
                    oDevice.Connect();
                }
            }
        }

        public override BaseDevice CreateDevice(DeviceInfo deviceInfo)
        {
            CheckDisposed();

            // A DeviceInfo from another interface yields null rather than an exception.
            if (Interface != deviceInfo.Interface)
            {
                if (Debug)
                {
                    Log.Debug("Device [{Device}] cannot be created, not supported interface!", deviceInfo.ToLogObject());
                }
                return null;
            }

            // An address that is already registered returns the existing instance instead of
            // creating a second device.
            if (IsDeviceCreated(deviceInfo))
            {
                if (Debug)
                {
                    Log.Debug("Device [{Device}] already exists!", deviceInfo.ToLogObject());
                }
                return DevicesInternal[deviceInfo.Address];
            }

            SimulatorDevice oDevice = null;
            try
            {
                ICommandTransformer oCommandTransformer = CommandTransformerFactory.GetTransformer(deviceInfo);
                // Supported commands come from the address, not from deviceInfo: ::NFA3:: gives 3
                // - 1 = 2, which is the Cycling Power Device entry. Any failure here, such as an
                // address with no digits, is logged and returns null.
                oDevice = new SimulatorDevice(deviceInfo, EnvironmentSettings, oCommandTransformer, messenger, CommandsByAddress(deviceInfo.Address));
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to create {Device} on {Adapter}", deviceInfo.Name, nameof(SimulatorDeviceAdapter));
                return null;
            }
           
            // The dictionary is copied and reassigned instead of mutated, so a timer tick
            // iterating the previous instance never sees it change mid-loop.
            DevicesInternal = new Dictionary<string, BaseDevice>(DevicesInternal)
            {
                { oDevice.Address, oDevice }
            };

            // A device created while the adapter is not On stays unconnected until TurnOn.
            if (State == DeviceAdapterState.On)
            {
                oDevice.Connect();
            }

            if (Debug)
            {
                Log.Debug("Device [{Device}] created!", deviceInfo.ToLogObject());
            }
            return oDevice;
        }

        protected override void DoDisposeManaged()
        {
            Reset();

            timer?.Dispose();
            timer = null;

            base.DoDisposeManaged();
        }

        public override SignalStrength SignalStrength(string deviceAddress)
        {
            CheckDisposed();

            // Returns null for an unknown address or for a device with no reading yet.
            return DevicesInternal.GetValueOrDefault(deviceAddress)?.SignalStrength;
        }


        /// <summary>
        /// Starts a scan only when none is running; a call during a running scan leaves that scan
        /// untouched and still returns true.
        /// </summary>
        protected override bool StartScanInternal()
        {
            if (searchTask == null || searchTask.IsCompleted)
            {
                if (Debug)
                {
                    Log.Debug("Scan not running yet, starting!");
                }

                tokenSource = new CancellationTokenSource();
                CancellationToken ct = tokenSource.Token;

                searchTask = Task.Run(async () =>
                {
                    if (Debug)
                    {
                        Log.Debug("Scan started!");
                    }

                    ct.ThrowIfCancellationRequested();

                    // The loop ends after about 3.2 s (16 × 0.2 s), well before the 60 s timeout.
                    for (int oDeviceIndex = 0; oDeviceIndex < MaxScanDevices; ++oDeviceIndex)
                    {
                        // The cancellable delay throws on cancellation, so StopScanInternal ends
                        // the loop within one 0.2 s wait.
                        await Task.Delay(TimeSpan.FromSeconds(0.2), ct);
                        ct.ThrowIfCancellationRequested();

                        // Indices 0 to 15 produce the addresses ::NFA1:: to ::NFA16::.
                        PublishDiscoveredDeviceMessage(GenerateDiscoveredDevice(oDeviceIndex));
                    }

                    if (Debug)
                    {
                        Log.Debug("Scan: no more devices!");
                    }
                }, ct);

                // This is an independent 60 s timeout on the same token: if the scan was
                // cancelled, the continuation only logs; otherwise it calls StopScan. The
                // continuation uses CancellationToken.None so that it still runs after
                // cancellation.
                Task.Delay(ScanTimeout, ct).ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        if (Debug)
                        {
                            Log.Debug("Scan canceled!");
                        }
                    }
                    else
                    {
                        if (Debug)
                        {
                            Log.Debug("Scan finished, timeout elapsed!");
                        }
                        StopScan();
                    }
                }, CancellationToken.None);
            }
            return true;
        }

        protected override void StopScanInternal()
        {
            // With no token source there is nothing to cancel, so repeated stops return here.
            if (tokenSource == null)
            {
                if (Debug)
                {
                    Log.Debug("Stop scan internal called, no scan running!");
                }
                return;
            }

            lock (tokenSource)
            {
                if (Debug)
                {
                    Log.Debug("Stop scan internal called, cancelling scan!");
                }

                tokenSource.Cancel();
                tokenSource.Dispose();
                // Clearing the field makes later stops return early at the null check above.
                tokenSource = null;
            }
        }

        /// <summary>
        /// Maps a zero-based number to a DeviceInfo. For example, number 9 gives template 9 % 8 = 1
        /// (Cycling Device) and copy 9 / 8 + 1 = 2, so the name is "Cycling Device 2" and the
        /// address is ::NFA10::.
        /// </summary>
        public DeviceInfo GenerateDiscoveredDevice(int number)
        {
            int oDevParamsIndex = number % DevicesTypesCount;
            int oDevNum = number / DevicesTypesCount + 1;
            
            // generate values

            return new DeviceInfo.DeviceInfoBuilder(Interface, $"::NFA{number + 1}::")
                .WithName($"{DeviceParams[oDevParamsIndex].Item1} {oDevNum}")
                .WithManufacturer(DeviceParams[oDevParamsIndex].Item2)
                .WithSupportedCommand(DeviceParams[oDevParamsIndex].Item5)
                .WithAttributes(DeviceParams[oDevParamsIndex].Item3)
                .WithSourceTypes(DeviceParams[oDevParamsIndex].Item4).Build();
        }

        private void TimerCallback(object state)
        {
            if (timer == null)
            {
                return;
            }

            foreach (BaseDevice oBaseDevice in DevicesInternal.Values)
            {
                UpdateSignalStrength(oBaseDevice);
            }
        }

        private void UpdateSignalStrength(BaseDevice device)
        {
            if (device == null) return;

            // While the adapter is NotReady, every device is pinned at -100, and the value is
            // assigned only when it differs.
            if (State == DeviceAdapterState.NotReady)
            {
                if (device.SignalStrength?.Value != -100)
                {
                    device.SignalStrength = new SignalStrength(-100);
                }
                return;
            }

            // A device seen for the first time starts with the public step size.
            if (!simulateSignalStrengthStepDictionary.TryGetValue(device.Address, out int oStep))
            {
                oStep = SimulateSignalStrengthStep;
            }

            // A device with no strength yet starts at -50, because null plus a step stays null.
            // With step 5 it then climbs -45, -40 and so on up to 0, where the step flips to -5;
            // it descends to -100 and flips again.
            SignalStrength objSignalStrength = new SignalStrength(((device.SignalStrength?.Value + oStep) ?? -50).Clamp(-100, 0));

            if (objSignalStrength.Value == -100 || objSignalStrength.Value == 0)
            {
                oStep = -oStep;
            }

            simulateSignalStrengthStepDictionary[device.Address] = oStep;

            device.SignalStrength = objSignalStrength;
        }

        private static CommandType CommandsByAddress(string address)
        {
            // Reads the first run of digits: ::NFA12:: gives 12 - 1 = 11, and 11 % 8 = 3 selects
            // the Cycling Speed Device commands. An address without digits makes the parse throw.
            int devNumber = int.Parse(System.Text.RegularExpressions.Regex.Match(address, @"\d+").Value) - 1;
            int devTypeIdx = devNumber % DevicesTypesCount;
            return DeviceParams[devTypeIdx].Item5;
        }
    }
}
