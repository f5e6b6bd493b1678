using System;
using System.Runtime.InteropServices;
using NLog;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Device.Ble.HwInterface.Win.CPPBridge
{
    #region Enums

    /// <summary>
    /// Bit positions follow the Flags field of a BLE advertisement; a value of 0x06, for example,
    /// is general discoverable plus classic not supported.
    /// </summary>
    [Flags]
    internal enum WclBleAdvertisementFlags
    {
        LimitedDiscoverableMode = 1 << 0,
        GeneralDiscoverableMode = 1 << 1,
        ClassicNotSupported = 1 << 2,
        DualModeControllerCapable = 1 << 3,
        DualModeHostCapable = 1 << 4,
    }

    /// <summary>
    /// Numeric values cross the native bridge as they are, so renumbering them breaks the mapping.
    /// </summary>
    internal enum WclBleAdvertisementType
    {
        ConnectableUndirected = 0x00,//  Indicates that the advertisement is connectable and broadcasting undirected.
        ConnectableDirected = 0x01,//  Indicates that the advertisement is connectable and broadcasting directed.
        ScannableUndirected = 0x02,//  Indicates that the advertisement is scannable undirected. A device that's advertising as scannable will accept scan request messages.
        NonConnectableUndirected = 0x03,//  Indicates that the advertisement is non connectable undirected type. A device that's advertising as non connectable doesn't accept connection request messages.
        ScanResponse = 0x04,//  Indicates that the advertisement is a scan response.
        Unknown = 0x05,//  Unknown or unsupported type.
    }

    /// <summary>
    /// Order and numbering must match the native side, because values are passed as raw integers.
    /// </summary>
    internal enum WclBleGattClientState
    {
        Disconnected,  //  The client object is not connected to a remote device. This is the default value.
        Preparing,  //  The client object is in progress of establishing a low energy connection to a remote device.
        Connecting,  //  The client object is establishing a low energy connection to a remote device.
        Connected,  //  The client object is connected to a remote device. A connection is established and no explicit steps are required to maintain it.
        Disconnecting,  //  The client object is closing the connection to a remote device.
    }

    /// <summary>
    /// Sets whether a GATT read goes to the device or is answered from the cached value.
    /// </summary>
    internal enum WclBleGattOperationFlag
    {
        None,
        ReadFromDevice,
        ReadFromCache,
    }

    /// <summary>
    /// Values are exchanged with the native bridge as integers, so keep this order.
    /// </summary>
    internal enum WclBleGattProtectionLevel
    {
        None,
        Authentication,               //  Authentication required. The client requires authenticated access to read the value. If the client is not authenticated, a disconnection might happen.
        Encryption,                   //  Encryption required. The client requires access using an encrypted connection. If the client is not authenticated, a disconnection might happen.
        EncryptionAndAuthentication,  //  Encryption and authentication required. The client requires access using an encrypted connection and the device is authenticated. If the client is not authenticated, a disconnection might happen.
    }

    #endregion

    #region Structs

    /// <summary>
    /// StdCall must match the native side; if the managed delegate is collected while native code
    /// still holds it, the callback will crash.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.StdCall, SetLastError = false)]
    internal delegate void WCL_NOTIFY_EVENT(
        [MarshalAs(UnmanagedType.SysInt), In] IntPtr sender);

    /// <summary>
    /// Pack = 1 with sequential layout must match the native struct byte for byte; adding, moving
    /// or retyping a field shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GattCharacteristic
    {
        [MarshalAs(UnmanagedType.U2)] public ushort ServiceHandle;
        public GattUuid Uuid;
        [MarshalAs(UnmanagedType.U2)] public ushort Handle;
        [MarshalAs(UnmanagedType.U2)] public ushort ValueHandle;
        /// <summary>
        /// UnmanagedType.Bool marshals as a 4-byte integer, not one byte, and the native layout
        /// must use the same width.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)] public bool IsBroadcastable;
        [MarshalAs(UnmanagedType.Bool)] public bool IsReadable;
        [MarshalAs(UnmanagedType.Bool)] public bool IsWritable;
        [MarshalAs(UnmanagedType.Bool)] public bool IsWritableWithoutResponse;
        [MarshalAs(UnmanagedType.Bool)] public bool IsSignedWritable;
        [MarshalAs(UnmanagedType.Bool)] public bool IsNotifiable;
        [MarshalAs(UnmanagedType.Bool)] public bool IsIndicatable;
        [MarshalAs(UnmanagedType.Bool)] public bool HasExtendedProperties;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GattCharacteristics
    {
        /// <summary>
        /// Only the first Count entries of Chars are valid; the rest of the fixed 255 slots are
        /// padding.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte Count;
        /// <summary>
        /// SizeConst must equal the native array length, because marshalling always copies exactly
        /// 255 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public GattCharacteristic[] Chars;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GattService
    {
        public GattUuid Uuid;
        [MarshalAs(UnmanagedType.U2)] public ushort Handle;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct GattServices
    {
        /// <summary>
        /// Only the first Count entries are filled; Count is a byte, so it can never go past the
        /// 255-slot array.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte Count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
        public GattService[] Services;
    }

    #endregion
}
