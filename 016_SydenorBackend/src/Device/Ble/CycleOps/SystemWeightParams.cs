/*
 * Holds user and bike weight in kilograms for the CycleOps system weight field. It converts them
 * to and from 4 bytes: two unsigned 16-bit values in hundredths of a kilogram, user first.
 */
using System;
using PeldaRia.Maths;
using PeldaRia.Utils;
using Sydenor.Backend.Utils.IO;

namespace Sydenor.Backend.Device.Ble.CycleOps
{
    public class SystemWeightParams : BaseParams
    {
        /// <summary>
        /// Hundredths of a kilogram per unit in the encoded field.
        /// </summary>
        private const double WeightScale = 100;

        /// <summary>
        /// User Weight in kilograms (kg)
        /// </summary>
        public double UserWeight { get; }

        /// <summary>
        /// Bike Weight in kilograms (kg)
        /// </summary>
        public double BikeWeight { get; }

        public SystemWeightParams(IDeviceEnvironment environment) : this(environment.UserWeight, environment.BikeWeight)
        {
        }

        public SystemWeightParams(double userWeight, double bikeWeight)
        {
            // 655.35 kg is 65535 hundredths, the ushort maximum, so clamped values encode without
            // overflow; negative weights become 0.
            UserWeight = VTMath.Clamp(userWeight, 0, 655.35);
            BikeWeight = VTMath.Clamp(bikeWeight, 0, 655.35);
        }

        public SystemWeightParams(byte[] data) : base(data, 4)
        {
            // For example, a stored value of 7250 decodes to 72.5 kg.
            UserWeight = BitConvertHelper.ToUInt16(data, 0) / WeightScale;
            BikeWeight = BitConvertHelper.ToUInt16(data, 2) / WeightScale;
        }

        public override int GetHashCode()
        {
            return (UserWeight.GetHashCode() * 397) ^ BikeWeight.GetHashCode();
        }

        protected override byte[] GenerateBytes()
        {
            var stream = new MemoryStreamWriter();

            // Values are rounded, not truncated, so 72.456 kg is sent as 7246.
            stream.Write((ushort)Math.Round(UserWeight * WeightScale));
            stream.Write((ushort)Math.Round(BikeWeight * WeightScale));

            return stream.GetBytes();
        }
    }
}
