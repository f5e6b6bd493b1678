using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ble.Extension;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble
{
    /// <summary>
    /// Format helpers for the platform-specific service-data encodings:
    /// - Android: pipe-delimited "UUID|Base64|UUID|Base64..." pairs.
    /// - OSX: single "UUID|Base64" entries.
    /// - Windows: raw service-data AD structure bytes.
    /// </summary>
    public static class BleServiceDataParser
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// ANDROID PLATFORM: input format is "UUID|Base64|UUID|Base64...".
        /// Entries with an invalid UUID or Base64 payload are skipped with a Warn log so a
        /// single corrupt entry does not drop sibling service-data entries.
        /// </summary>
        public static Dictionary<Guid, byte[]> ParseAndroidServiceData(string serviceData)
        {
            if (string.IsNullOrEmpty(serviceData))
            {
                return null;
            }

            var tokens = serviceData.Split('|');
            // An odd token count means a UUID lacks its payload, so the whole string is rejected.
            if (tokens.Length % 2 != 0)
            {
                Log.Warn("Malformed BLE scan service data, odd token count: {ServiceData}", serviceData);
                return null;
            }

            var result = new Dictionary<Guid, byte[]>();
            for (var i = 0; i + 1 < tokens.Length; i += 2)
            {
                // Only the hyphenated "D" GUID format is accepted.
                if (!Guid.TryParseExact(tokens[i], "D", out var uuid))
                {
                    Log.Warn("Invalid service data UUID: {Uuid}", tokens[i]);
                    continue;
                }

                if (!TryDecodeBase64(tokens[i + 1], "Android", uuid, out var payload))
                {
                    continue;
                }

                result[uuid] = payload;
            }

            // Null when no entry survived, matching the empty input case.
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// OSX PLATFORM: each entry is "UUID|Base64".
        /// </summary>
        public static bool TryParseOsxServiceDataEntry(string entry, IDictionary<Guid, byte[]> target)
        {
            if (entry == null)
            {
                return false;
            }

            // Split into at most two parts, so the Base64 part is kept whole.
            var split = entry.Split(new[] {'|'}, 2);
            if (split.Length != 2 || !Guid.TryParseExact(split[0], "D", out var uuid))
            {
                return false;
            }

            if (!TryDecodeBase64(split[1], "OSX", uuid, out var payload))
            {
                return false;
            }

            target[uuid] = payload;
            return true;
        }

        private static bool TryDecodeBase64(string base64Str, string platform, Guid uuid, out byte[] payload)
        {
            try
            {
                payload = Convert.FromBase64String(base64Str);
                return true;
            }
            catch (FormatException)
            {
                Log.Warn("Malformed {Platform} service data Base64 for UUID {Uuid}, skipping",
                    platform, uuid);
                payload = null;
                return false;
            }
        }

        /// <summary>
        /// WINDOWS PLATFORM: the bytes start with the AD type, followed by a 16-bit or
        /// 128-bit service UUID (little-endian) and the service-data payload.
        /// </summary>
        public static bool TryParseWinServiceData(byte[] rawData, out Guid uuid, out byte[] payload)
        {
            uuid = default;
            payload = null;

            // Service data on a 16-bit UUID needs type(1) + UUID(2) + payload(0..),
            // so a zero-length payload is still a valid fragment.
            const int minimumStruct = 3;
            const byte ServiceData16Bit = 0x16;
            const byte ServiceData128Bit = 0x21;

            if (rawData == null || rawData.Length < minimumStruct)
            {
                return false;
            }

            int offset;
            if (rawData[0] == ServiceData16Bit)
            {
                // Little-endian: bytes 0x0D 0x18 give 0x180D.
                var shortGuid = (ushort)(rawData[1] | (rawData[2] << 8));
                uuid = ShortUuidToFullGuid(shortGuid);
                offset = minimumStruct;
            }
            else if (rawData[0] == ServiceData128Bit && rawData.Length >= 17)
            {
                // Bytes arrive reversed; this reorder maps them into Guid's byte-array layout,
                // whose first three fields are little-endian.
                uuid = new Guid(new[]
                {
                    rawData[13], rawData[14], rawData[15], rawData[16],
                    rawData[11], rawData[12],
                    rawData[9], rawData[10],
                    rawData[8], rawData[7], rawData[6], rawData[5], rawData[4], rawData[3], rawData[2], rawData[1]
                });
                offset = 17;
            }
            else
            {
                return false;
            }

            var dataLength = rawData.Length - offset;
            // Array.Copy with zero length is a no-op, so an empty payload is returned as an empty
            // array.
            payload = dataLength == 0 ? Array.Empty<byte>() : new byte[dataLength];
            Array.Copy(rawData, offset, payload, 0, dataLength);
            return true;
        }

        public static Guid ShortUuidToFullGuid(ushort shortUuid)
        {
            // Expands a 16-bit UUID onto the Bluetooth base UUID, so 0x180D becomes
            // 0000180d-0000-1000-8000-00805f9b34fb.
            return new Guid($"0000{shortUuid:x4}-0000-1000-8000-00805f9b34fb");
        }
    }
}
