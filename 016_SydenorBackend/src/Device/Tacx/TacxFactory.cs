/*
 * Builds 13-byte frames for fitness-equipment commands. Each public method produces an 8-byte
 * payload, built inline for a page request and taken from FeFactory for the others. GetPacket then
 * prefixes four fixed bytes and appends an XOR checksum.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ant.FitnessEquipment;

// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Device.Tacx
{
    public static class TacxFactory
    {

        public static byte[] RequestPagePacket(FePage pages)
        {
            // The requested page value goes into payload index 6.
            return GetPacket(new byte[] { 0x46, 0xFF, 0xFF, 0xFF, 0xFF, 0x02, (byte)pages, 0x01 });
        }

        public static byte[] SetPowerPacket(PowerParams p)
        {
            return GetPacket(FeFactory.SetPowerPacket(p));
        }

        public static byte[] SetUserConfigurationPacket(UserConfigurationParams p)
        {
            return GetPacket(FeFactory.SetUserConfigurationPacket(p));
        }

        public static byte[] SetWindPacket(WindParams p)
        {
            return GetPacket(FeFactory.SetWindPacket(p));
        }

        public static byte[] SetSlopePacket(TrackParams p)
        {
            return GetPacket(FeFactory.SetSlopePacket(p));
        }

        /// <summary>
        /// Null or empty input throws ArgumentNullException, and any length other than 8 throws
        /// ArgumentException; the payload lands at indices 4 to 11 of the result.
        /// </summary>
        private static byte[] GetPacket(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data");
            }

            if (data.Length != 8)
            {
                throw new ArgumentException("Data must by 8 bytes long");
            } 

            byte[] bytes = new byte[data.Length + 5];
            bytes[0] = 164;
            bytes[1] = 9;
            bytes[2] = 79;
            bytes[3] = 5;
            Array.Copy(data, 0, bytes, 4, data.Length);
            // The checksum covers the header and the payload, indices 0 to 11, and fills the last
            // byte.
            bytes[12] = CheckSum(bytes.Take(12).ToArray());
            return bytes;
        }

        /// <summary>
        /// Returns the XOR of every byte; for example, {1, 2, 3} gives 1 ^ 2 = 3, then 3 ^ 3 = 0.
        /// Null or empty input throws ArgumentException.
        /// </summary>
        public static byte CheckSum(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentException("data");
            }

            var sum = data[0];
            for (var i = 1; i < data.Length; i++)
            {
                sum ^= data[i];
            }
            return sum;
        }

    }
}
