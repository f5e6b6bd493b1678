/*
 * Holds the user configuration sent to a trainer: rider weight, bike weight, optional wheel
 * diameter and optional gear ratio, packed into or unpacked from a 7-byte payload. Values built
 * from settings are clamped so their encoded form never equals the field's invalid marker. Values
 * decoded from bytes keep a validity flag per field and expose invalid ones as null. The bike
 * weight is split into a low nibble and a high byte, and that low nibble shares a byte with the
 * wheel diameter's millimetre offset.
 */
using System;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Maths;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
    public class UserConfigurationParams : BaseParams
    {
        #region UserWeight

        private const double UserWeightMin = 0;

        /// <summary>
        /// 655.34 / 0.01 = 65534, one below the 0xFFFF invalid marker.
        /// </summary>
        private const double UserWeightMax = 655.34;

        private const double UserWeightResolution = 0.01;

        private const ushort UserWeightInvalidValue = 0xFFFF;

        #endregion

        #region BikeWeight

        private const double BikeWeightMin = 0;

        /// <summary>
        /// 50 / 0.05 = 1000, well inside the 12-bit field whose all-ones value 0xFFF means invalid.
        /// </summary>
        private const double BikeWeightMax = 50;

        private const double BikeWeightResolution = 0.05;

        private const ushort BikeWeightInvalidValue = 0xFFF;

        #endregion

        #region WheelDiameter

        private const double WheelDiameterMin = 0;

        /// <summary>
        /// 2.54 / 0.01 = 254, one below the 0xFF invalid byte.
        /// </summary>
        private const double WheelDiameterMax = 2.54;

        private const double WheelDiameterResolution = 0.01;

        private const byte WheelDiameterInvalidValue = 0xFF;

        private const byte WheelDiameterOffsetMin = 0;

        private const byte WheelDiameterOffsetMax = 10;

        private const double WheelDiameterOffsetResolution = 0.001;

        /// <summary>
        /// Nibble meaning no offset; written offsets are clamped to 0..10, so a valid diameter
        /// never produces it.
        /// </summary>
        private const byte WheelDiameterNoOffset = 0x0F;

        #endregion

        #region GearRatio

        /// <summary>
        /// The minimum is one step, so 0.03 encodes as 1 and raw 0 stays free as the invalid
        /// marker; 7.65 is the 255th step.
        /// </summary>
        private const double GearRatioMin = 0.03;

        private const double GearRatioMax = 7.65;

        private const double GearRatioResolution = 0.03;

        private const byte GearRatioInvalidValue = 0x00;

        #endregion

        private readonly bool wheelDiameterValid;

        private readonly double wheelDiameter;

        private readonly bool userWeightValid;

        private readonly double userWeight;

        private readonly bool bikeWeightValid;

        private readonly double bikeWeight;

        public double? UserWeight => userWeightValid ? userWeight : default(double?);

        public double? BikeWeight => bikeWeightValid ? bikeWeight : default(double?);

        public double? WheelDiameter => wheelDiameterValid ? wheelDiameter : default(double?);

        public double GearRatio { get; }

        /// <summary>
        /// The wheel diameter is derived from the settings' circumference: 2.1 m gives about 0.668
        /// m. The gear ratio defaults to null, which is stored as 0.0 and so encodes as the invalid
        /// value 0.
        /// </summary>
        public UserConfigurationParams(IDeviceEnvironment environment, double? gearRatio = default(double?)) : this(environment.UserWeight, environment.BikeWeight, environment.WheelCircumference / Math.PI, gearRatio)
        {
        }

        /// <summary>
        /// Both weights are always marked valid after clamping; the wheel diameter is valid only
        /// when supplied.
        /// </summary>
        public UserConfigurationParams(double userWeight, double bikeWeight, double? wheelDiameter = default(double?), double? gearRatio = default(double?))
        {
            userWeightValid = true;
            this.userWeight = VTMath.Clamp(userWeight, UserWeightMin, UserWeightMax);

            bikeWeightValid = true;
            this.bikeWeight = VTMath.Clamp(bikeWeight, BikeWeightMin, BikeWeightMax);

            if (wheelDiameter.HasValue)
            {
                wheelDiameterValid = true;
                this.wheelDiameter = VTMath.Clamp(wheelDiameter.Value, WheelDiameterMin, WheelDiameterMax);
            }

            // 0.0 stands for no gear ratio; GenerateBytes turns it into the invalid raw 0.
            GearRatio = gearRatio.HasValue ? VTMath.Clamp(gearRatio.Value, GearRatioMin, GearRatioMax) : 0.0;
        }

        /// <summary>
        /// Byte layout: user weight in bytes 0-1, byte 2 reserved, byte 3 with the wheel diameter
        /// offset in its low nibble and the bike weight's low nibble in its high nibble, byte 4 the
        /// bike weight's high bits, byte 5 the wheel diameter, byte 6 the gear ratio.
        /// </summary>
        public UserConfigurationParams(byte[] data) : base(data, 7)
        {
            var rawUserWeight = BitConvertHelper.ToUInt16(data, 0);
            var rawBikeWeightAndWheelDiameterOffset = BitConvertHelper.ToUInt8(data, 3);
            var rawWheelDiameterOffset = rawBikeWeightAndWheelDiameterOffset & 0b0000_1111;
            var rawBikeWeightLsBits = (rawBikeWeightAndWheelDiameterOffset & 0b1111_0000) >> 4;
            var rawBikeWeightMsBits = BitConvertHelper.ToUInt8(data, 4);
            var rawWheelDiameter = BitConvertHelper.ToUInt8(data, 5);
            var rawGearRatio = BitConvertHelper.ToUInt8(data, 6);

            var value = rawUserWeight;
            if (value == UserWeightInvalidValue)
            {
                userWeightValid = false;
            }
            else
            {
                userWeightValid = true;
                userWeight = value * UserWeightResolution;
            }

            // Rebuilds the 12-bit bike weight: high byte 0x3E and low nibble 8 give 0x3E8 = 1000,
            // which scales to 50.0.
            value = (UInt16) (rawBikeWeightLsBits + (rawBikeWeightMsBits << 4));
            if (value == BikeWeightInvalidValue)
            {
                bikeWeightValid = false;
            }
            else
            {
                bikeWeightValid = true;
                bikeWeight = value * BikeWeightResolution;
            }

            wheelDiameterValid = rawWheelDiameter != WheelDiameterInvalidValue;
            if (wheelDiameterValid)
            {
                // Offset nibble 0x0F adds nothing; otherwise each step adds 0.001, so raw 67 with
                // offset 2 gives about 0.672.
                var offset = rawWheelDiameterOffset == WheelDiameterNoOffset ? 0 : rawWheelDiameterOffset * WheelDiameterOffsetResolution;
                wheelDiameter = (rawWheelDiameter * WheelDiameterResolution) + offset;
            }

            // Raw 0 decodes as 0.0, the same value used for no gear ratio.
            GearRatio = rawGearRatio == GearRatioInvalidValue ? 0.0 : rawGearRatio * GearRatioResolution;
        }

        public override int GetHashCode()
        {
            return (((UserWeight.GetHashCode() * 397) ^ BikeWeight.GetHashCode()) * 397 ^ WheelDiameter.GetHashCode()) * 397 ^ GearRatio.GetHashCode();
        }

        /// <summary>
        /// Encodes in the layout that the byte-array constructor reads; invalid fields are written
        /// as their markers.
        /// </summary>
        protected override byte[] GenerateBytes()
        {
            int value;
            if (bikeWeightValid)
            {
                // Truncating division: 50.0 gives 1000, which is then split into low nibble 8 and
                // high byte 0x3E.
                value = (int) (bikeWeight / BikeWeightResolution);
            }
            else
            {
                value = BikeWeightInvalidValue;
            }

            var rawBikeWeightLsBits = value & 0b0_0000_1111;
            var rawBikeWeightMsByte = (value & 0b0_1111_1111_0000) >> 4;

            if (userWeightValid)
            {
                value = (UInt16) (userWeight / UserWeightResolution);
            }
            else
            {
                value = UserWeightInvalidValue;
            }

            int rawWheelDiameter;
            int rawWheelDiameterOffset;
            if (wheelDiameterValid)
            {
                // Whole centimetres go in the diameter byte; the truncated remainder, in
                // millimetres and clamped to 0..10, goes in the offset nibble.
                rawWheelDiameter = (byte) (wheelDiameter / WheelDiameterResolution);
                rawWheelDiameterOffset = (int) ((wheelDiameter - (rawWheelDiameter * WheelDiameterResolution)) / WheelDiameterOffsetResolution);
                rawWheelDiameterOffset = (byte) (0x0F & VTMath.Clamp(rawWheelDiameterOffset, 0, 10));
            }
            else
            {
                rawWheelDiameter = (int) WheelDiameterInvalidValue;
                rawWheelDiameterOffset = (int) WheelDiameterNoOffset;
            }

            // Truncated to a byte when written: 0.0 becomes the invalid marker 0, and 1.5 becomes
            // 50.
            var rawGearRatio = GearRatio / GearRatioResolution;

            var writer = new MemoryStreamWriter();

            writer.Write((UInt16) value); // User weight
            writer.Write(InvalidByteValue); // Reserved
            // Low nibble holds the diameter offset; high nibble holds the low four bits of the
            // bike weight.
            writer.Write((byte) (rawWheelDiameterOffset + (rawBikeWeightLsBits << 4)));
            writer.Write((byte) rawBikeWeightMsByte);
            writer.Write((byte) rawWheelDiameter);
            writer.Write((byte) rawGearRatio);

            return writer.GetBytes();
        }
    }
}
