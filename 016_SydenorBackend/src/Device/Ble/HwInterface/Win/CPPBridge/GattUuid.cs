using System;
using System.Runtime.InteropServices;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge
{
    /// <summary>
    /// GATT UUID as the native plugin passes it: a 16-bit UUID (IsShortUuid set) or a full one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GattUuid
    {
        [MarshalAs(UnmanagedType.Bool)] public bool IsShortUuid;
        [MarshalAs(UnmanagedType.U2)] public ushort ShortUuid;
        public Guid LongUuid;

        public override string ToString() => IsShortUuid ? ShortUuid.ToString("X4") : LongUuid.ToString();
    }
}
