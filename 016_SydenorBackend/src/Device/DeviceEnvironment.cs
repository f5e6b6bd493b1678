/*
 * Holds the process-wide physical settings that devices read: rider weight, bike weight and wheel
 * circumference, plus a fixed wind speed and rolling resistance. GetInstance lazily creates and
 * returns the one instance, and the constructor is private. Each setter rejects values below its
 * minimum and ignores changes smaller than the comparison tolerance.
 */
using System;
using Sydenor.Backend.Training.Physics;

namespace Sydenor.Backend.Device
{
    public class DeviceEnvironment : IDeviceEnvironment
    {
        public const double MinBikeWeight = 6;

        public const double RollingResistanceCoefficientWoodenTrack = 0.001;
        public const double RollingResistanceCoefficientSmoothConcrete = 0.002;
        public const double RollingResistanceCoefficientAsphaltRoad = 0.004;
        public const double RollingResistanceCoefficientRoughRoad = 0.008;

        public const double DefaultRollingResistanceCoefficient = RollingResistanceCoefficientAsphaltRoad;
        public const double DefaultWindSpeed = 0;
        public const double DefaultWheelCircumference = 2.096;

        /// <summary>
        /// double.Epsilon as a minimum accepts any positive value and rejects zero and negatives.
        /// </summary>
        public const double MinUserWeight = double.Epsilon;
        public const double MinWheelCircumference = double.Epsilon;

        /// <summary>
        /// Changes under 0.00001 are treated as no change by the setters.
        /// </summary>
        public const double ComparisionTolerance = 1.0 / 100000;

        private static DeviceEnvironment instance;

        public static DeviceEnvironment GetInstance()
        {
            return instance ?? (instance = new DeviceEnvironment());
        }

        private double userWeight;
        private double bikeWeight;
        private double wheelCircumference;


        private DeviceEnvironment()
        {
            // Assigning through the properties applies the range checks to the defaults too. The
            // fields start at 0, so here the tolerance check never skips an assignment (75 minus 0
            // is far above 0.00001).
            UserWeight = 75;
            BikeWeight = BikePhysicalModelProperties.DefaultRoad.Weight;
            WheelCircumference = DefaultWheelCircumference;
        }

        public double UserWeight
        {
            get { return userWeight; }
            set {
                if (value < MinUserWeight) {
                    throw new ArgumentOutOfRangeException(nameof(userWeight), value,
                        $"Value must be bigger then {MinUserWeight}");
                }
                // Example: with 75 stored, setting 75.000005 differs by 0.000005, so the value
                // stays 75.
                if (Math.Abs(value - userWeight) < ComparisionTolerance) return;
                userWeight = value;
            }
        }
        public double BikeWeight
        {
            get { return bikeWeight; }
            set {
                if (value < MinBikeWeight) {
                    throw new ArgumentOutOfRangeException(nameof(BikeWeight), value,
                        $"Value must be bigger then {MinBikeWeight}");
                }
                if (Math.Abs(value - bikeWeight) < ComparisionTolerance) return;
                bikeWeight = value;
            }
        }

        public double WheelCircumference
        {
            get { return wheelCircumference; }
            set {
                if (value < MinWheelCircumference) {
                    throw new ArgumentOutOfRangeException(nameof(WheelCircumference), value,
                        $"Value must be bigger then {MinWheelCircumference}");
                }
                if (Math.Abs(value - wheelCircumference) < ComparisionTolerance) return;
                wheelCircumference = value;
            }
        }

        public double TotalWeight
        {
            // With defaults: 75 plus the default road bike weight.
            get { return UserWeight + BikeWeight; }
        }

        /// <summary>
        /// Fixed at 0; there is no setter.
        /// </summary>
        public double WindSpeed { get; } = DefaultWindSpeed;

        public double RollingResistanceCoefficient { get; } = DefaultRollingResistanceCoefficient;
    }
}
