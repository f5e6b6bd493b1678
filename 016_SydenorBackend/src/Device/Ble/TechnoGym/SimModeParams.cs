/*
 * Holds the simulation inputs for a TechnoGym trainer (slope, total weight, rolling and wind
 * resistance coefficients, wind speed) and turns them into a fixed-point byte payload. The first
 * constructor takes slope and wind coefficient from the command parameters, and weight, rolling
 * resistance and wind speed from the device environment. GenerateBytes is the BaseParams override
 * that builds the payload.
 */
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;

namespace Sydenor.Backend.Device.Ble.TechnoGym
{
    public class SimModeParams : BaseParams
    {
        public SimModeParams(SimModeParameters parameters, IDeviceEnvironment environment) :
            this(parameters.Slope, environment.TotalWeight, environment.RollingResistanceCoefficient, parameters.WindResistanceCoefficient, environment.WindSpeed)
        {
        }

        public SimModeParams(double slope, double totalWeight, double rollingResistanceCoefficient, double windResistanceCoefficient, double windSpeed)
        {
            WindSpeed = windSpeed;
            Slope = slope;
            RollingResistanceCoefficient = rollingResistanceCoefficient;
            WindResistanceCoefficient = windResistanceCoefficient;
            SystemWeight = totalWeight;
        }

        protected override byte[] GenerateBytes()
        {
            // Each value is scaled to a fixed-point integer, clamped to its target type's range
            // and then cast, which drops any fraction. A slope of 0.0459 gives 45.9 and is sent as
            // 45, a weight of 85.5 is sent as 855, and a rolling coefficient of 0.3 gives 300,
            // which is clamped to 255.
            var slope = (short)VTMath.Clamp(Slope * 1000, short.MinValue, short.MaxValue);
            var systemWeight = (ushort)VTMath.Clamp(SystemWeight * 10, ushort.MinValue, ushort.MaxValue);
            var rollingResistanceCoefficient = (byte)VTMath.Clamp(RollingResistanceCoefficient * 1000, byte.MinValue, byte.MaxValue);
            var windCoefficient = (byte)VTMath.Clamp(WindResistanceCoefficient * 100, byte.MinValue, byte.MaxValue);
            var windSpeed = (byte)VTMath.Clamp(WindSpeed * 10, byte.MinValue, byte.MaxValue);


            // The field order is fixed: slope, weight, rolling coefficient, wind coefficient, wind
            // speed.
            var serializer = new MemoryStreamWriter();
            serializer.Write(slope);
            serializer.Write(systemWeight);
            serializer.Write(rollingResistanceCoefficient);
            serializer.Write(windCoefficient);
            serializer.Write(windSpeed);
            
            return serializer.GetBytes();
        }


        public override int GetHashCode()
        {
            // unchecked lets the 397 multiply-and-xor chain wrap on overflow instead of throwing,
            // which folds all five doubles into one hash.
            unchecked
            {
                var hashCode = WindSpeed.GetHashCode();
                hashCode = (hashCode * 397) ^ Slope.GetHashCode();
                hashCode = (hashCode * 397) ^ RollingResistanceCoefficient.GetHashCode();
                hashCode = (hashCode * 397) ^ WindResistanceCoefficient.GetHashCode();
                hashCode = (hashCode * 397) ^ SystemWeight.GetHashCode();
                return hashCode;
            }
        }

        public double WindSpeed { get; }
        public double Slope { get; }
        public double RollingResistanceCoefficient { get; }
        public double SystemWeight { get; }

        public double WindResistanceCoefficient { get; }
    }
}
