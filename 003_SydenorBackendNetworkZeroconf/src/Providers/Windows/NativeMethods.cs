/*
 * Declares P/Invoke bindings to a native zero-configuration DNS adapter library, using the cdecl
 * convention throughout. A caller creates an adapter handle, registers event and discovery
 * callbacks on it, starts a scan for a service type, later stops it, and finally destroys the
 * handle. Each call after creation takes that handle as its first argument.
 */
using System;
using System.Runtime.InteropServices;

namespace Sydenor.Backend.Network.Zeroconf.Providers.Windows
{
    public static class NativeMethods
    {
        private const string Dll = "DnsZeroConfLib";

        /// <summary>
        /// Native ANSI string arguments are converted to managed strings before the handler runs.
        /// svcUuidArray is passed through as a raw pointer alongside svcUuidCount, so reading it is
        /// left to the handler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DiscoveryCallback(
            IntPtr handle,
            [MarshalAs(UnmanagedType.LPStr)] string fullname,
            [MarshalAs(UnmanagedType.LPStr)] string host,
            [MarshalAs(UnmanagedType.LPStr)] string? manufacturerData,
            [MarshalAs(UnmanagedType.LPStr)] string? macAddress,
            [MarshalAs(UnmanagedType.LPStr)] string? ipAddress,
            [MarshalAs(UnmanagedType.LPStr)] string? ipAddressV6,
            int port,
            IntPtr svcUuidArray, int svcUuidCount, int serialNumber
        );

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void EventCallback(IntPtr handle, int eventType);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "CreateDnsZeroConfAdapter")]
        public static extern IntPtr CreateDnsZeroConfAdapter();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DestroyDnsZeroConfAdapter")]
        public static extern void DestroyDnsZeroConfAdapter(IntPtr handle);

        /// <summary>
        /// The marshaller does not keep the delegate alive for native code, so the caller must hold
        /// a reference to it while callbacks can still fire.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DnsZeroConfAdapter_SetEventCallback")]
        public static extern void DnsZeroConfAdapter_SetEventCallback(IntPtr handle, EventCallback cb);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DnsZeroConfAdapter_SetDiscoveryCallback")]
        public static extern void DnsZeroConfAdapter_SetDiscoveryCallback(IntPtr handle, DiscoveryCallback cb);

        /// <summary>
        /// serviceType is converted to an ANSI string for the native call.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DnsZeroConfAdapter_StartScan")]
        public static extern void DnsZeroConfAdapter_StartScan(IntPtr handle,
            [MarshalAs(UnmanagedType.LPStr)] string serviceType);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "DnsZeroConfAdapter_StopScan")]
        public static extern void DnsZeroConfAdapter_StopScan(IntPtr handle);
    }
}
