using System;
using Sydenor.Backend.Device.Ble.HwInterface;

namespace Sydenor.Backend.Device.Extensions
{
    /// <summary>
    /// Extensions for <see cref="DeviceInfo"/>
    /// </summary>
    public static class DeviceInfoExtension
    {
        /// <summary>
        /// NUL is included because sensor strings may be padded with NUL bytes.
        /// </summary>
        private static readonly char[] BlankChars = { ' ', '\t', '\r', '\n', '\0' };

        /// <summary>
        /// String to test device info
        /// </summary>
        /// <param name="info"><see cref="DeviceInfo"/></param>
        /// <returns>String to test device info</returns>
        public static string DebugString(this DeviceInfo info) => $"{info.Address} [{info.Interface}, {info.Name}]";

        /// <summary>
        /// Trims a sensor string value and normalizes it to <see langword="null"/>
        /// when it is not meaningful for diagnostics (empty, whitespace, or NUL padding).
        /// </summary>
        public static string NullIfBlank(this string value)
        {
            // A null input stays null; trailing NUL and whitespace are removed, e.g. "ACME\0\0"
            // becomes "ACME".
            var trimmed = value?.Trim(BlankChars);
            return string.IsNullOrEmpty(trimmed) ? null : trimmed;
        }

        /// <summary>
        /// Compares device identity only: manufacturer, model, revisions and serial number.
        /// </summary>
        public static bool HasSameIdentity(this IDeviceInfo info, IDeviceInfo other) =>
            SameValue(info.Manufacturer, other.Manufacturer) &&
            SameValue(info.ModelNumber, other.ModelNumber) &&
            SameValue(info.FwRevision, other.FwRevision) &&
            SameValue(info.SwRevision, other.SwRevision) &&
            SameValue(info.HwRevision, other.HwRevision) &&
            SameValue(info.SerialNumber, other.SerialNumber);

        /// <summary>
        /// Blank and null compare equal, so "" vs null vs " \0" count as the same value.
        /// </summary>
        private static bool SameValue(string value, string other) => NullIfBlank(value) == NullIfBlank(other);
    }
}
