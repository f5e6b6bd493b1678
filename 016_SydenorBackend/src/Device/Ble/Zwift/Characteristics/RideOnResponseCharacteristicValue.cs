/*
 * Parses the device's reply to the RideOn handshake, which must open with the RideOn phrase. A
 * reply of exactly the phrase, then the expected start bytes, then a 64-byte key yields
 * DevicePublicKey and no version. Any other reply yields a version read from the two bytes after
 * the phrase, or no version if those bytes are missing.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.Ble.Characteristic;

namespace Sydenor.Backend.Device.Ble.Zwift.Characteristics
{
    public class RideOnResponseCharacteristicValue : SuccessOnlyCharacteristicValue
    {
        private static readonly int PhraseLength = ZwiftConstants.RideOnGenericData.Length;
        private const int DevicePublicKeyLength = 64;

        public Version ServerProtocolVersion { get; }
        public byte[] DevicePublicKey { get; }

        public RideOnResponseCharacteristicValue(byte[] data)
            : base(BleApi.Characteristics.ZwiftTx, data)
        {
            if (!StartsWithPrefix(data))
            {
                throw new ArgumentException("Response data must start with the RideOn phrase.", nameof(data));
            }

            DevicePublicKey = ParseDevicePublicKey(data);
            ServerProtocolVersion = DevicePublicKey == null ? ParseVersion(data) : null;
        }

        /// <summary>
        /// Public so callers can test a packet before constructing one; null or short data returns
        /// false instead of throwing.
        /// </summary>
        public static bool StartsWithPrefix(byte[] data)
        {
            if (data == null || data.Length < PhraseLength)
            {
                return false;
            }

            for (var i = 0; i < PhraseLength; ++i)
            {
                if (data[i] != ZwiftConstants.RideOnGenericData[i])
                {
                    return false;
                }
            }

            return true;
        }

        private static Version ParseVersion(byte[] data)
        {
            if (data.Length < PhraseLength + 2)
            {
                return null;
            }

            // The first byte after the phrase becomes the major number and the second becomes the
            // minor number.
            return new Version(data[PhraseLength], data[PhraseLength + 1]);
        }

        private static byte[] ParseDevicePublicKey(byte[] data)
        {
            var versionBytes = ZwiftConstants.ResponseStartMessageData;
            var publicKeyBytesStart = PhraseLength + versionBytes.Length;
            // The length must match exactly, so a key reply with extra trailing bytes falls back
            // to version parsing.
            if (data.Length != publicKeyBytesStart + DevicePublicKeyLength)
            {
                return null;
            }

            for (var i = 0; i < versionBytes.Length; i++)
            {
                if (data[PhraseLength + i] != versionBytes[i])
                {
                    return null;
                }
            }

            return data.Skip(publicKeyBytesStart).Take(DevicePublicKeyLength).ToArray();
        }
    }
}
