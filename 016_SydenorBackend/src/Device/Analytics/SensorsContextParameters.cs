/*
 * Closed set of the parameter names attached to the sensor analytics context, each instance
 * carrying its key from the shared analytics constants. The private constructor means the class
 * creates only these twelve instances, and with no equality override two of them match only by
 * reference.
 */
using Sydenor.Backend.AnalyticsNew;

namespace Sydenor.Backend.Device.Analytics
{
    /// <summary>
    /// The parameters of the sensor contexts, each named by the key it is sent under.
    /// </summary>
    public sealed class SensorsContextParameters
    {
        /// <summary>
        /// Static fields are set once, when the type is first used, so each stays the same instance
        /// for the whole run.
        /// </summary>
        public static readonly SensorsContextParameters SensorType = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorType);
        public static readonly SensorsContextParameters SensorName = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorName);
        public static readonly SensorsContextParameters SensorConnectionInterface = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorConnectionInterface);
        /// <summary>
        /// Named ElapsedTime here but backed by the SensorElapsedTime constant, the only field
        /// whose name differs from its constant's.
        /// </summary>
        public static readonly SensorsContextParameters ElapsedTime = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorElapsedTime);
        public static readonly SensorsContextParameters SensorManufacturer = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorManufacturer);
        public static readonly SensorsContextParameters SensorModel = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorModel);
        public static readonly SensorsContextParameters SensorFwRevision = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorFwRevision);
        public static readonly SensorsContextParameters SensorSwRevision = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorSwRevision);
        public static readonly SensorsContextParameters SensorHwRevision = new SensorsContextParameters(AnalyticConstants.SnowplowParams.SensorHwRevision);
        public static readonly SensorsContextParameters ZpClientVersion = new SensorsContextParameters(AnalyticConstants.SnowplowParams.ZpClientVersion);
        public static readonly SensorsContextParameters ZpServerVersion = new SensorsContextParameters(AnalyticConstants.SnowplowParams.ZpServerVersion);
        public static readonly SensorsContextParameters ZpImplicitHandshake = new SensorsContextParameters(AnalyticConstants.SnowplowParams.ZpImplicitHandshake);

        /// <summary>
        /// Holds the key under which the parameter's value is sent; it is fixed at construction and
        /// never changes.
        /// </summary>
        public string Name { get; }

        private SensorsContextParameters(string name)
        {
            Name = name;
        }
    }
}
