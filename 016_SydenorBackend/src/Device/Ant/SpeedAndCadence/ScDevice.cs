using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using PeldaRia.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.SpeedAndCadence
{
    /// <inheritdoc />
    public class ScDevice : AntDevice
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Indicates whether the debug parameter is set.
        /// If it's true, devices exchange useful information.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && 
                                                (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);

        /// <summary>
        /// Indicates whether the log output is set.
        /// If it's true, devices exchange all possible information.
        /// </summary>
        private static bool Info => Log.IsInfoEnabled;

        /// <summary>
        /// Revolution cadence frequency.
        /// There is room for optimization - we ignore possibility to rest revolution count or timestamp.
        /// </summary>
        private readonly Frequency cadenceFrequency = new Frequency(65535, 65535, 1024);
        /// <summary>
        /// Revolution speed frequency.
        /// There is room for optimization - we ignore possibility to rest revolution count or timestamp.
        /// </summary>
        private readonly Frequency speedFrequency = new Frequency(65535, 65535, 1024);
        /// <summary>
        /// The cadence. Measured in revolutions per minute.
        /// </summary>
        public double Cadence { get; private set; }
        /// <summary>
        /// The speed. Measured in meters per second.
        /// </summary>
        public double Speed { get; private set; }

        /// <inheritdoc />
        public ScDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info, settings, hwInterface, commandTransformer, messenger)
        {
        }

        /// <summary>
        /// Cadence and speed are updated separately; each is recorded only once its frequency
        /// yields a number.
        /// </summary>
        protected override void ProcessPageValue(BasePageValue pageValue)
        {
            if (pageValue is SpeedAndCadencePageValue sacValue)
            {
                // The revolution must be added before Value is read, since Value reflects the
                // latest sample.
                cadenceFrequency.AddNew(sacValue.CadenceRevolution);

                var cadence = cadenceFrequency.Value;
                // NaN from the frequency, which can occur before it has enough samples, skips
                // recording so the last value stays.
                if (!double.IsNaN(cadence))
                {
                    // Revolutions per second times 60 gives rpm, for example 1.5 rev/s gives 90
                    // rpm.
                    Cadence = cadence * 60;
                    RecordValue(SydenorAttribute.Cadence, Cadence);
                }

                speedFrequency.AddNew(sacValue.SpeedRevolution);

                var speed = speedFrequency.Value;
                if (!double.IsNaN(speed))
                {
                    // Wheel revolutions per second times circumference gives m/s, for example 3
                    // rev/s on a 2.1 m wheel gives 6.3 m/s.
                    Speed = speed * Settings.WheelCircumference;
                    RecordValue(SydenorAttribute.Speed, Speed);
                }
            }
        }
    }
}
