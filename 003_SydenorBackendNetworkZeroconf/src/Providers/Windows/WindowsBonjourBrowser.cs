/*
 * Browses the local network for DNS-SD services through a native zero-configuration adapter and
 * keeps a table of what it finds. StartBrowsing creates the native adapter, registers two
 * callbacks and starts a scan. The native side then reports scan events to OnStateChanged and each
 * found service to OnServiceDiscovery. OnServiceDiscovery parses the reported full name, builds a
 * TXT-style dictionary and stores the service so ResolveService can look it up later. Every state
 * change and newly stored service is posted to the listener on the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using AOT;
using Caliburn.Micro;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Network.Zeroconf.Providers.Windows
{
    public class WindowsBonjourBrowser : INetServiceBrowser, IDisposable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Used only as the key comparer for discoveredServices, so both ResolveService lookups and
        /// the duplicate check in OnServiceDiscovery match keys by its rules rather than by
        /// NetServiceInfo's own equality.
        /// </summary>
        private static readonly NetServiceInfoComparerExcludingTxtRecord CustomNetServiceInfoInfoComparer = new();

        /// <summary>
        /// Written from the native discovery callback and read by ResolveService, so a concurrent
        /// dictionary is used; entries are never removed, even when browsing stops.
        /// </summary>
        private readonly ConcurrentDictionary<INetServiceInfo, INetService> discoveredServices = new(CustomNetServiceInfoInfoComparer);
        private readonly IPlatformProvider platformProvider;
        private INetServiceBrowserEventListener browserEventsListener;
        private bool disposed;
        /// <summary>
        /// Kept after StopBrowsing, which only stops the scan; the handle is destroyed on the next
        /// StartBrowsing or when unmanaged resources are released.
        /// </summary>
        private nint nativeHandle = IntPtr.Zero;

        private readonly NativeMethods.DiscoveryCallback discoveryServiceCallback;
        private readonly NativeMethods.EventCallback stateEventCallback;
        private NetServiceBrowserState state;

        public WindowsBonjourBrowser(IPlatformProvider platformProvider)
        {
            this.platformProvider = platformProvider ?? throw new ArgumentNullException(nameof(platformProvider));

            stateEventCallback = OnStateChanged;
            discoveryServiceCallback = OnServiceDiscovery;
        }

        ~WindowsBonjourBrowser()
        {
            ReleaseUnmanagedResources();
        }

        private static bool IsDebugEnabled => Log.IsDebugEnabled;

        public NetServiceBrowserState State
        {
            get => state;
            // Changes only notify when the value actually differs, and the notification is posted
            // to the UI thread because native callbacks also set this property.
            private set
            {
                if (state == value)
                    return;

                state = value;

                platformProvider.BeginOnUIThread(() => browserEventsListener.OnBrowsingStateChanged(value));
            }
        }

        public void StartBrowsing(string serviceType, string domain, INetServiceBrowserEventListener listener)
        {
            ThrowIfDisposed();

            // Only Stopped allows a start, so Starting, Browsing and Stopping all reject a second
            // call.
            if (State != NetServiceBrowserState.Stopped)
                throw new InvalidOperationException("Browsing is already in progress.");

            browserEventsListener = listener ?? throw new ArgumentNullException(nameof(listener));
            State = NetServiceBrowserState.Starting;

            // Destroys an adapter left over from an earlier stopped session before a new one
            // replaces it.
            if (nativeHandle != IntPtr.Zero)
                NativeMethods.DestroyDnsZeroConfAdapter(nativeHandle);

            nativeHandle = NativeMethods.CreateDnsZeroConfAdapter();

            // We have to get hold the instances of delegates that are passed to native callbacks
            // This prevents the GC from collecting the delegates before the native code can call them.
            NativeMethods.DnsZeroConfAdapter_SetEventCallback(nativeHandle, stateEventCallback);
            NativeMethods.DnsZeroConfAdapter_SetDiscoveryCallback(nativeHandle, discoveryServiceCallback);

            try
            {
                // Examples: domain "local." becomes "_http._tcp.local" for service type
                // "_http._tcp", and a null or blank domain falls back to "local".
                var normalizedDomain = string.IsNullOrWhiteSpace(domain) ? "local" : domain.TrimEnd('.');
                var fullServiceType = serviceType + "." + normalizedDomain;
                NativeMethods.DnsZeroConfAdapter_StartScan(nativeHandle, fullServiceType);
                State = NetServiceBrowserState.Browsing;
            }
            catch (Exception e)
            {
                // The exception is not rethrown; the caller sees only that State has returned to
                // Stopped and no handle remains.
                Log.Error(e, "Network Service Discovery: StartScan failed");
                // StartScan probably failed, so we stop the scan and destroy the handle
                NativeMethods.DnsZeroConfAdapter_StopScan(nativeHandle);
                NativeMethods.DestroyDnsZeroConfAdapter(nativeHandle);
                nativeHandle = IntPtr.Zero;
                State = NetServiceBrowserState.Stopped;
            }
        }

        public void StopBrowsing()
        {
            ThrowIfDisposed();

            // Calling this when already Stopped or Stopping does nothing, which lets
            // OnStateChanged and ReleaseUnmanagedResources call it without checking first.
            if (State != NetServiceBrowserState.Starting && State != NetServiceBrowserState.Browsing)
                return;

            State = NetServiceBrowserState.Stopping;

            try
            {
                NativeMethods.DnsZeroConfAdapter_StopScan(nativeHandle);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Network Service Discovery: Stop failed.");
            }
            finally
            {
                // State ends at Stopped even if the native stop throws.
                State = NetServiceBrowserState.Stopped;
            }
        }

        public Task<INetService> ResolveService(INetServiceInfo serviceInfo)
        {
            ThrowIfDisposed();

            if (serviceInfo == null)
                return Task.FromResult<INetService>(null);

            // Completes synchronously; an unknown or null service yields a null result rather than
            // a fault.
            return !discoveredServices.TryGetValue(serviceInfo, out var service)
                ? Task.FromResult<INetService>(null)
                : Task.FromResult(service);
        }

        #region Private

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(WindowsBonjourBrowser),
                    $"The {nameof(WindowsBonjourBrowser)} has been disposed.");
            }
        }

        [MonoPInvokeCallback(typeof(NativeMethods.EventCallback))]
        private void OnStateChanged(IntPtr handle, int eventType)
        {
            // Native event codes drive State directly: 0 marks Browsing, 2 marks Stopped, 1 stops
            // browsing through StopBrowsing, and any other code is only logged.
            switch (eventType)
            {
                case 0:
                    State = NetServiceBrowserState.Browsing;
                    if (IsDebugEnabled)
                        Log.Debug("Network Service Discovery: scan started");
                    break;
                case 2:
                    State = NetServiceBrowserState.Stopped;
                    if (IsDebugEnabled)
                        Log.Debug("Network Service Discovery: scan finished");
                    break;
                case 1:
                    Log.Error("Network Service Discovery: scan failed");
                    StopBrowsing();
                    break;
                default:
                    if (IsDebugEnabled)
                        Log.Debug("Network Service Discovery: event: {EventType} not supported", eventType);
                    break;
            }
        }

        [MonoPInvokeCallback(typeof(NativeMethods.DiscoveryCallback))]
        private void OnServiceDiscovery(
            IntPtr handle,
            string fullname,
            string host,
            string manufacturerData,
            string macAddress,
            string ipAddress,
            string ipAddressV6,
            int port,
            nint svcUuidArray,
            int svcUuidCount,
            int serialNumber
        )
        {
            try
            {
                // The full name must split into name, two-part type and domain; if any part is
                // missing the report is dropped.
                var (serviceName, serviceType, serviceDomain) = ParseFullname(fullname);

                if (string.IsNullOrEmpty(serviceName) || string.IsNullOrEmpty(serviceType) ||
                    string.IsNullOrEmpty(serviceDomain))
                {
                    Log.Warn("Network Service Discovery: Invalid service data. Required fields for Bonjour serrvice date are missing [FullName: {FullName}]",
                        fullname);
                    return;
                }

                // IPv4 is preferred. If it fails to parse, the IPv6 string is tried, and the
                // report is dropped only when that string is empty; if IPv6 also fails, address
                // stays null from TryParse and the service is still stored.
                if (!IPAddress.TryParse(ipAddress, out var address))
                {
                    Log.Warn("Network Service Discovery: Invalid IP address V4 format [IP: {IpAddress}, FullName: {FullName}]",
                        ipAddress, fullname);

                    if (string.IsNullOrEmpty(ipAddressV6))
                        return;

                    if (!IPAddress.TryParse(ipAddressV6, out address))
                    {
                        Log.Warn("Network Service Discovery: Invalid IP address V6 format [IP: {IpAddress}, FullName: {FullName}]",
                            ipAddressV6, fullname);
                    }
                }

                var txtRecord = BuildTxtRecord(macAddress, serialNumber, svcUuidArray, svcUuidCount, manufacturerData);
                var info = new NetServiceInfo(serviceName, serviceType, serviceDomain, txtRecord);
                var service = new NetService(info, address, port);

                // A report equal to the stored one is ignored so repeated announcements raise no
                // event; a changed report replaces the entry and raises OnServiceAdded again.
                if (discoveredServices.TryGetValue(info, out var existing) && existing.Equals(service))
                    return;

                discoveredServices.AddOrUpdate(info, service, (k, v) => service);

                if (IsDebugEnabled)
                    Log.Debug("Network Service Discovery: Service discovered [Name: {Full}, Host={Host}, Address: {Ip}:{Port}]",
                        fullname, host, ipAddress, port);

                // The listener is read when the posted action runs, and the null check skips the
                // event if no listener is set.
                platformProvider.BeginOnUIThread(() => browserEventsListener?.OnServiceAdded(info));
            }
            catch (Exception e)
            {
                Log.Error(e, "Network Service Discovery: service discovery failed");
            }
        }

        /// <summary>
        /// Example: "My Printer._ipp._tcp.local." is trimmed, split into ["My Printer", "_ipp",
        /// "_tcp", "local"], and gives name "My Printer", type "_ipp._tcp", domain "local".
        /// Anything after the third dot is joined back into the domain, so "x._a._tcp.sub.local"
        /// gives domain "sub.local". Fewer than four parts yields all nulls.
        /// </summary>
        public static (string ServiceName, string ServiceType, string ServiceDomain) ParseFullname(string fullname)
        {
            if (string.IsNullOrEmpty(fullname))
                return (null, null, null);

            var service = fullname.TrimEnd('.');
            var parts = service.Split('.', StringSplitOptions.None);

            if (parts.Length < 4)
                return (null, null, null);

            var serviceName = parts[0];
            var serviceType = $"{parts[1]}.{parts[2]}";
            var serviceDomain = string.Join(".", parts.Skip(3));

            return (serviceName, serviceType, serviceDomain);
        }

        private static Dictionary<string, string> BuildTxtRecord(string macAddress, int serialNumber, nint svcUuidArray,
            int svcUuidCount, string manufacturerData)
        {
            // Keys are matched case-insensitively. Empty strings and a serial number of 0 are left
            // out instead of being stored as blank values.
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (!string.IsNullOrEmpty(macAddress)) dict["mac-address"] = macAddress;
            if (!string.IsNullOrEmpty(manufacturerData)) dict["manufacturer-data"] = manufacturerData;
            if (serialNumber != 0) dict["serial-number"] = serialNumber.ToString();

            // svcUuidArray is read as a native array of svcUuidCount string pointers, one
            // pointer-size apart; null pointers and empty strings are skipped.
            if (svcUuidCount > 0 && svcUuidArray != IntPtr.Zero)
            {
                var serviceUuids = new List<string>(svcUuidCount);
                var ptrSize = IntPtr.Size;
                for (var i = 0; i < svcUuidCount; i++)
                {
                    var uuidStrPtr = Marshal.ReadIntPtr(svcUuidArray, i * ptrSize);
                    var uuidString = uuidStrPtr != IntPtr.Zero ? Marshal.PtrToStringAnsi(uuidStrPtr) : null;
                    if (!string.IsNullOrEmpty(uuidString)) serviceUuids.Add(uuidString);
                }

                // Duplicates are removed in first-seen order, so UUIDs ["a", "b", "a"] are stored
                // as "a,b".
                if (serviceUuids.Count > 0) dict["ble-service-uuids"] = string.Join(",", serviceUuids.Distinct());
            }

            return dict;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            if (disposed)
                return;

            // Must run before disposed is set, because it may call StopBrowsing, which throws once
            // disposed is true.
            ReleaseUnmanagedResources();
            disposed = true;
            GC.SuppressFinalize(this);
            // Set last so the listener receives a final Stopped notification if the browser was
            // still active.
            State = NetServiceBrowserState.Stopped;
        }

        /// <summary>
        /// Shared by Dispose and the finalizer: it stops an active scan first, then destroys the
        /// adapter and clears the handle so a second call does nothing.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (nativeHandle == IntPtr.Zero)
                return;

            switch (State)
            {
                case NetServiceBrowserState.Starting:
                case NetServiceBrowserState.Browsing:
                    Log.Info("Network Service Discovery: Releasing unmanaged resources while browsing is in progress. Stopping browsing first.");
                    StopBrowsing();
                    break;
            }

            try
            {
                if (nativeHandle != IntPtr.Zero)
                {
                    NativeMethods.DestroyDnsZeroConfAdapter(nativeHandle);
                    nativeHandle = IntPtr.Zero;
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed so that Dispose and the finalizer do not throw
                // from here.
                Log.Warn(e, "Network Service Discovery: Release unmanaged resources failed");
            }
        }

        #endregion
    }
}
