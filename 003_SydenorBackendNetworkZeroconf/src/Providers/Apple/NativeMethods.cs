/*
 * Declares the P/Invoke surface of a native Bonjour bridge library. Create takes four cdecl
 * callbacks and returns a handle that start, stop, resolve and destroy take. Resolve takes its own
 * pair of callbacks. Every callback's first argument is that bridge pointer, so the managed side
 * can find its instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Sydenor.Backend.Network.Zeroconf;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Network.Zeroconf.Providers.Apple
{
    /// <summary>
    /// Ordinal values 0 to 5 must match what the native side sends.
    /// </summary>
    public enum NativeBonjourBrowserState
    {
        None,    // Not in swift structure
        SetUp,   // .setUp
        Ready,   // .ready
        Canceled,// .cancelled
        Failed,  // .failed
        Waiting  // .waiting
    };

    /// <summary>
    /// Tells the resolved callback which family the address string holds; ordinals must match
    /// native.
    /// </summary>
    public enum NativeIpAddressType
    {
        None,
        IPv4,
        IPv6
    }

    public static class NativeMethods
    {
        /// <summary>
        /// Library name resolved by DllImport.
        /// </summary>
        private const string DllImportName = "CVTBonjourBridge";
        
        /// <summary>
        /// Delegates passed to native code must stay referenced as long as native code may call
        /// them, or the garbage collector can free them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void BrowserStateChangedCallBack(IntPtr bridge, NativeBonjourBrowserState state, int errorCode);

        [DllImport(DllImportName)]
        public static extern IntPtr CVTBonjourBridgeCreate(
            BrowserStateChangedCallBack stateChangedCallback,
            ServiceAddedCallback serviceAddedCallback,
            ServiceRemovedCallback serviceRemovedCallback,
            ServiceUpdatedCallback serviceUpdatedCallback);

        /// <summary>
        /// Ends the handle's life; no call may use it afterwards.
        /// </summary>
        [DllImport(DllImportName)]
        public static extern void CVTBonjourBridgeDestroy(IntPtr nativeBrowser);

        [DllImport(DllImportName)]
        public static extern void CVTBonjourBridgeStopBrowsing(IntPtr nativeBrowser);
        
        /// <summary>
        /// Strings are marshalled as null-terminated narrow strings.
        /// </summary>
        [DllImport(DllImportName)]
        public static extern void CVTBonjourBridgeStartBrowsing(IntPtr nativeBrowser, [MarshalAs(UnmanagedType.LPStr)] string serviceType, [MarshalAs(UnmanagedType.LPStr)] string searchDomain);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ServiceAddedCallback(IntPtr bridge, [MarshalAs(UnmanagedType.LPStr)] string devicesJson);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ServiceRemovedCallback(IntPtr bridge, [MarshalAs(UnmanagedType.LPStr)] string devicesJson);
        
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ServiceUpdatedCallback(IntPtr bridge, [MarshalAs(UnmanagedType.LPStr)] string devicesJson);

        /// <summary>
        /// Argument order is name, then type, unlike the Android plugin. A bool return marshals as
        /// a 4-byte value by default.
        /// </summary>
        [DllImport(DllImportName)]
        public static extern bool CVTBonjourBridgeResolveService(
            IntPtr nativeBrowser,
            [MarshalAs(UnmanagedType.LPStr)] string serviceName,
            [MarshalAs(UnmanagedType.LPStr)] string serviceType,
            [MarshalAs(UnmanagedType.LPStr)] string searchDomain,
            ServiceResolvedCallback serviceResolvedCallback,
            ServiceResolveFailedCallback serviceResolveFailedCallback);

        /// <summary>
        /// The address arrives as text with its family in ipAddressType.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ServiceResolvedCallback(
            IntPtr bridge,
            [MarshalAs(UnmanagedType.LPStr)] string serviceName,
            [MarshalAs(UnmanagedType.LPStr)] string type,
            [MarshalAs(UnmanagedType.LPStr)] string domain,
            [MarshalAs(UnmanagedType.LPStr)] string ipAddress,
            NativeIpAddressType ipAddressType,
            int port);

        /// <summary>
        /// Identifies the failed service by name, type and domain, with a native error code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ServiceResolveFailedCallback(
            IntPtr bridge,
            [MarshalAs(UnmanagedType.LPStr)] string serviceName,
            [MarshalAs(UnmanagedType.LPStr)] string type,
            [MarshalAs(UnmanagedType.LPStr)] string domain,
            int errorCode);
    }
}
