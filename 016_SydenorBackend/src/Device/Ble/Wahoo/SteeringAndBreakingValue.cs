/*
 * Parses the status notification sent on the steering and braking characteristic. A flag byte says
 * which features are present. Gear indexes and counts follow only when the gearing flag is set.
 * Short input throws ArgumentOutOfRangeException, and without gearing the Gear property stays
 * null.
 */
using System;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.Wahoo
{
    public class SteeringAndBreakingValue : SuccessOnlyCharacteristicValue
    {
        public SteeringAndBreakingValue(byte[] data) : base(BleApi.Characteristics.WahooSteeringAndBrakingStatusCharacteristic, data)
        {

            if (data == null || data.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(data), "Data length must be greater than or equal to 2");
            }

            // Two bytes are read, but the cast to byte keeps only the low 8 bits. With
            // BitConverter's host byte order, that is data[0] on little-endian machines.
            Flag = (SteeringAndBrakingFlags) (byte) BitConverter.ToUInt16(data, 0);

            // When gearing is absent, construction stops here and Gear is left null. This is why
            // callers must check the flag before reading Gear.
            if (!IsGearingSupported)
            {
                return;
            }

            // Six bytes means two bytes for the flags plus four gear bytes.
            if (data.Length < 6)
            {
                throw new ArgumentOutOfRangeException(nameof(data), "Data length must be greater than or equal to 6 if gearing info is included");
            }

            // The range creates a new array starting at offset 2 for GearInfo to read.
            Gear = new GearInfo(data[2..]);
        }


        public SteeringAndBrakingFlags Flag { get; }
        public GearInfo Gear { get; }

        public bool IsGearingSupported => Flag.HasFlag(SteeringAndBrakingFlags.Gearing);
        public bool IsBreakingSupported => Flag.HasFlag(SteeringAndBrakingFlags.Braking);
        public bool IsStearingSupported => Flag.HasFlag(SteeringAndBrakingFlags.Steering);


        /// <summary>
        /// The values are single bits and can be combined, so 0b_0000_0011 means both gearing and
        /// braking.
        /// </summary>
        [Flags]
        public enum SteeringAndBrakingFlags : Byte
        {
            None = 0b_0000_0000,
            Gearing = 0b_0000_0001,
            Braking = 0b_0000_0010,
            Steering = 0b_0000_0100
        }


        public class GearInfo
        {
            /// <summary>
            /// The bytes come in the order front index, rear index, front count, rear count, which
            /// is not the order in which the properties are declared.
            /// </summary>
            public GearInfo(byte[] data)
            {
                if (data == null || data.Length < 4)
                {
                    throw new ArgumentOutOfRangeException(nameof(data), "Data length must be greater than or equal to 4");
                }

                FrontGearIndex = data[0];
                RearGearIndex = data[1];
                FrontGearsCount = data[2];
                RearGearsCount = data[3];
            }


            public int FrontGearIndex { get; }
            public int FrontGearsCount { get; }
            public int RearGearIndex { get; }
            public int RearGearsCount { get; }
        }
    }
}
