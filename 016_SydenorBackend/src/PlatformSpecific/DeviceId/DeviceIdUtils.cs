/*
 * Derives a device id from a MAC address by hashing its bytes with MD5 and formatting the 16 byte
 * digest as a lower-case GUID string, so one address always gives the same id.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace Sydenor.Backend.PlatformSpecific.DeviceId
{
    public static class DeviceIdUtils
    {
        public static string GetDeviceId(PhysicalAddress macAddress)
        {
            if (macAddress == null)
                throw new ArgumentNullException(nameof(macAddress));

            byte[] macBytes = macAddress.GetAddressBytes();
            if (macBytes.Length == 0)
                throw new ArgumentException("MAC address cannot be empty", nameof(macAddress));

            using (MD5 md5 = MD5.Create())
            {
                byte[] hashBytes = md5.ComputeHash(macBytes);

                byte[] uuidBytes = new byte[16];
                // MD5 yields 16 bytes, so the whole digest fills the buffer; Min only bounds the
                // copy.
                int bytesToCopy = Math.Min(hashBytes.Length, uuidBytes.Length);
                Array.Copy(hashBytes, 0, uuidBytes, 0, bytesToCopy);

                Guid deviceGuid = new Guid(uuidBytes);
                return deviceGuid.ToString("D").ToLowerInvariant();
            }
        }
    }
}
