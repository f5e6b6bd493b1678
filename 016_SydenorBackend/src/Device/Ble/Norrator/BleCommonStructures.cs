/*
 * Parameter objects with tolerance-based equality and a byte encoding written through
 * MemoryStreamWriter. SimModeParams carries clamped rolling resistance and grade, and
 * SystemWeightParams carries the combined user and bike weight.
 */
using System;
using PeldaRia.Maths;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.Norrator
{
    public class SimModeParams : BaseParams
    {
        public const float MinRollingResistance = 0f;
        public const float MaxRollingResistance = 1f;
        public const float MinGradePercent = -25f;
        public const float MaxGradePercent = 25f;

        public double RollingResistance { get; }
        public double AirResistance { get; }
        public double GradePercent { get; }
        public double WindSpeed { get; }

        public SimModeParams(double rollingResistance, double gradePercent)
        {
            // Out-of-range inputs are clamped, not rejected: gradePercent 30 becomes 25, -40
            // becomes -25, and rollingResistance 1.5 becomes 1.
            RollingResistance = rollingResistance.Clamp(MinRollingResistance, MaxRollingResistance);
            // Air resistance and wind speed are always zero and are left out of equality, hashing
            // and the encoding.
            AirResistance = 0;
            GradePercent = gradePercent.Clamp(MinGradePercent, MaxGradePercent);
            WindSpeed = 0;
        }

        public override int GetHashCode()
        {
            return RollingResistance.GetHashCode() * 397 ^ GradePercent.GetHashCode();
        }

        public override bool Equals(BaseParams obj)
        {
            var other = obj as SimModeParams;

            if (other == null)
            {
                return false;
            }

            // Values within 0.001 of resistance and 0.01 of grade count as equal; for example,
            // grade 5.004 equals 5.0.
            return Math.Abs(RollingResistance - other.RollingResistance) < 0.001 &&
                   Math.Abs(GradePercent - other.GradePercent) < 0.01;
        }

        protected override byte[] GenerateBytes()
        {
            using (var writer = new MemoryStreamWriter())
            {
                // The fields are written in a fixed order, rolling resistance first and then
                // grade, both as double.
                writer.Write(RollingResistance);
                writer.Write(GradePercent);

                return writer.GetBytes();
            }
        }
    }

    public class SystemWeightParams : BaseParams
    {
        public SystemWeightParams(IDeviceEnvironment environment) : this(environment.UserWeight, environment.BikeWeight)
        {
        }

        public SystemWeightParams(double userWeightKg, double bikeWeightKg)
        {
            // Only the sum is kept, for example 70 kg + 9.5 kg = 79.5 kg. So 70 + 10 and 75 + 5
            // compare equal and encode identically.
            TotalWeightKg = userWeightKg + bikeWeightKg;
        }

        public double TotalWeightKg { get; }

        public override int GetHashCode()
        {
            return TotalWeightKg.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as SystemWeightParams;

            if (other == null)
            {
                return false;
            }

            return Math.Abs(TotalWeightKg - other.TotalWeightKg) < 0.01;
        }

        protected override byte[] GenerateBytes()
        {
            using (var writer = new MemoryStreamWriter())
            {
                // The weight is narrowed to float before writing, so the encoding keeps only
                // single precision.
                writer.Write((float) TotalWeightKg);

                return writer.GetBytes();
            }
        }
    }
}
