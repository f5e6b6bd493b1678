/*
 * Builds Bkool trainer command packets. Each one takes the 8-byte fitness-equipment payload that
 * FeFactory makes for one kind of setting (basic resistance, power, user configuration, wind or
 * slope) and overwrites its byte 1 with a fixed trainer byte before it goes to the device.
 */
using System;
using Sydenor.Backend.Device.Ant.FitnessEquipment;

namespace Sydenor.Backend.Device.Ble.Bkool
{
    public static class BkoolFactory
    {
        private const byte TrainerSecretByteBkool = 0x25;

        public static byte[] CreateBasicResistancePacket(BasicResistanceParams basicResistanceParams)
        {
            return GetBkoolPacket(FeFactory.SetBasicResistancePacket(basicResistanceParams));
        }
        
        public static byte[] CreatePowerPacket(PowerParams powerParams)
        {
            return GetBkoolPacket(FeFactory.SetPowerPacket(powerParams));
        }
        
        public static byte[] CreateUserConfigurationPacket(UserConfigurationParams userConfigParams)
        {
            return GetBkoolPacket(FeFactory.SetUserConfigurationPacket(userConfigParams));
        }
        
        public static byte[] CreateWindPacket(WindParams windParams)
        {
            return GetBkoolPacket(FeFactory.SetWindPacket(windParams));
        }

        public static byte[] CreateSlopePacket(TrackParams trackParams)
        {
            return GetBkoolPacket(FeFactory.SetSlopePacket(trackParams));
        }

        /// <summary>
        /// Writes into the given array and returns that same array. A null payload, or one that is
        /// not exactly 8 bytes, throws ArgumentException.
        /// </summary>
        private static byte[] GetBkoolPacket(byte[] fecPayload)
        {
            if (fecPayload == null || fecPayload.Length != 8)
            {
                throw new ArgumentException("The payload must have 8 bytes length for BKOOL trainers");
            }

            fecPayload[1] = TrainerSecretByteBkool;
            return fecPayload;
        }
    }
}
