/*
 * Wraps a native Bonjour bridge that browses for and resolves DNS-SD services, and turns its
 * callbacks into managed state and listener events. The constructor creates the bridge and
 * registers the instance in a static map keyed by the bridge pointer. Static AOT callbacks use
 * that map to find the instance and forward to private handlers. Browse events arrive as JSON, are
 * parsed into NetServiceInfo values, kept in a discovered-services set and passed to the listener
 * given to StartBrowsing. ResolveService keeps one pending TaskCompletionSource per service; the
 * resolve callbacks complete or fail it, and teardown cancels it after stopping browsing and
 * destroying the bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Network.Zeroconf.Providers.Apple
{
    /// <summary>
    /// Shape of the JSON that the native bridge sends for added, removed and updated services. Each
    /// JsonPropertyName attribute maps a property to its lower-case JSON key;
    /// ProcessBrowserServiceInfoEvent rejects a payload that lacks name, type or domain, while
    /// txtRecord may be missing or null.
    /// </summary>
    [Serializable]
    public class BonjourServiceInfoData
    {
        [JsonPropertyName("name")]         public string Name { get; set; }
        [JsonPropertyName("type")]         public string Type { get; set; }
        [JsonPropertyName("domain")]       public string Domain { get; set; }
        [JsonPropertyName("txtRecord")]    public Dictionary<string, string> TxtRecord { get; set; }
    }

    public sealed class AppleBonjourBrowser : INetServiceBrowser, IDisposable
    {
        private static readonly ILogger Log  = SydenorLogger.GetLogger();
        
        /// <summary>
        /// Shared by resolveServiceCompletion and discoveredServices, so both collections decide
        /// key equality with this comparer rather than with the default equality of
        /// INetServiceInfo.
        /// </summary>
        private static readonly NetServiceInfoComparerExcludingTxtRecord CustomNetServiceInfoInfoComparer = new NetServiceInfoComparerExcludingTxtRecord();

        
        
        //internal fields used at initialization and destruction
        private IntPtr nativeBonjourBridgePtr;                                   //pointer to the native layer. If null, it means that the browser is not initialized
        private INetServiceBrowserEventListener browserEventsListener;           //external event listener. If null, no events are sent
        private bool disposed;                                                   //used current browser dispose state. If true, the browser is not usable anymore.
        
        //native callbacks. It is used as source  of truth for the native code, so it is never garbage collected
        private readonly NativeMethods.ServiceAddedCallback serviceAddedCallback;
        private readonly NativeMethods.ServiceRemovedCallback serviceRemovedCallback;
        private readonly NativeMethods.ServiceUpdatedCallback serviceUpdatedCallback;
        private readonly NativeMethods.BrowserStateChangedCallBack browserStateChangedCallback;
        /// <summary>
        /// Unlike the four browse callbacks given to the bridge at creation, the two resolve
        /// callbacks are passed again on every ResolveService call.
        /// </summary>
        private readonly NativeMethods.ServiceResolvedCallback serviceResolvedCallback;
        private readonly NativeMethods.ServiceResolveFailedCallback serviceResolveFailedCallback;
        //ideally, it shoud be [ThreadStatic] to avoid locks. Currently, callbacks from native code are garanteed to be called on the main thread.
        private readonly Dictionary<INetServiceInfo, TaskCompletionSource<INetService>> resolveServiceCompletion = new(CustomNetServiceInfoInfoComparer);
        //ideally, it shoud be [ThreadStatic] to avoid locks. Currently, callbacks from native code are garanteed to be called on the main thread.
        private readonly HashSet<INetServiceInfo> discoveredServices = new(CustomNetServiceInfoInfoComparer);
       
        //helper dictionary to be able to access managed instance from static callbacks
        private static readonly Dictionary<IntPtr, AppleBonjourBrowser> NativePtrToBrowserInstanceMap = new();
        
        /// <summary>
        /// Managed view of the browse lifecycle. StartBrowsing and StopBrowsing set it directly,
        /// and HandleBrowserStateChanged overwrites it with the mapped native state.
        /// </summary>
        public NetServiceBrowserState State { get; private set; }

        private bool IsDebugLogEnabled => Log.IsDebugEnabled;
       
        #region Public Interface

        /// <summary>
        /// Each static method is first stored in a readonly delegate field and then passed to
        /// native code, so those delegate objects live as long as this browser. Only after a
        /// non-zero pointer comes back is the instance added to the static map; before that, any
        /// callback carrying the pointer would be dropped.
        /// </summary>
        public AppleBonjourBrowser()
        {
            serviceAddedCallback        = ServiceAddedCallback;
            serviceRemovedCallback      = ServiceRemovedCallback;
            serviceUpdatedCallback      = ServiceUpdatedCallback;
            browserStateChangedCallback = BrowserStateChangedCallback;
            serviceResolveFailedCallback = ServiceResolveFailedCallback;
            serviceResolvedCallback     = ServiceResolvedCallback;

            nativeBonjourBridgePtr = NativeMethods.CVTBonjourBridgeCreate(browserStateChangedCallback, serviceAddedCallback, serviceRemovedCallback, serviceUpdatedCallback);
            if (nativeBonjourBridgePtr == IntPtr.Zero)
            {
                throw new Exception("Failed to create browser. Native pointer is zero.");
            }
            NativePtrToBrowserInstanceMap[nativeBonjourBridgePtr] = this;
            Log.Info("Network Service Discovery: AppleBonjourBrowser created with native pointer {Ptr}", nativeBonjourBridgePtr);
        }
        

        /// <summary>
        /// Starts browsing for network services of the specified type and within the specified domain
        /// </summary>
        /// <param name="serviceType">The service type to search for (e.g. "_https._tcp")</param>
        /// <param name="domain">The domain to search in (if only local network is needed, pass "local"), pass empty string to search in default domain (if configured) or all network  reachable domains.</param>
        /// <param name="listener">The listener that will handle service discovery events</param>
        /// <exception cref="InvalidOperationException">Thrown when browsing is already in progress</exception>
        /// <exception cref="ArgumentNullException">Thrown when listener is null</exception>
        public void StartBrowsing(string serviceType, string domain, INetServiceBrowserEventListener listener)
        {
            // StartBrowsing is only allowed while State holds the enum's zero value; any other
            // value makes the call throw.
            ThrowIfDisposed();

            if(State != default)
            {
                throw new InvalidOperationException("Browsing is already in progress.");
            }
            
            // The listener is stored before the native start because native callbacks dereference
            // browserEventsListener without a null check.
            browserEventsListener = listener ?? throw new ArgumentNullException(nameof(listener));
            State = NetServiceBrowserState.Starting;
            // The listener sees Starting before the native start call. Later transitions come from
            // HandleBrowserStateChanged.
            browserEventsListener.OnBrowsingStateChanged(State);
            NativeMethods.CVTBonjourBridgeStartBrowsing(nativeBonjourBridgePtr, serviceType, domain);
        }

        /// <summary>
        /// Stops the current browsing operation.
        /// </summary>
        public void StopBrowsing()
        {
            // Calls made while State is neither Starting nor Browsing, for example a second stop
            // or a stop before any start, return without touching native code.
            ThrowIfDisposed();

            if (State is not (NetServiceBrowserState.Starting or NetServiceBrowserState.Browsing))
                return;

            // The set is cleared before the native stop, so remove events that arrive afterwards
            // find nothing and only log a warning.
            discoveredServices.Clear();
            State = NetServiceBrowserState.Stopping;
            browserEventsListener.OnBrowsingStateChanged(State);
            NativeMethods.CVTBonjourBridgeStopBrowsing(nativeBonjourBridgePtr);
        }

        /// <summary>
        /// Returns the task of a pending resolve when the same service, as judged by the shared
        /// comparer, is already being resolved. Otherwise it registers a new TaskCompletionSource
        /// and asks the bridge to resolve by name, type and domain. The task later completes
        /// through HandleServiceResolved, faults through HandleServiceResolveFailed, or is
        /// cancelled by ReleaseUnmanagedResources.
        /// </summary>
        public Task<INetService> ResolveService(INetServiceInfo serviceInfo)
        {
            ThrowIfDisposed();

            if (resolveServiceCompletion.TryGetValue(serviceInfo, out var existingCompletion))
            {
                Log.Warn("Network Service Discovery: ResolveService called for {ServiceName} but a previous resolve is still in progress", serviceInfo.Name);
                return existingCompletion.Task;
            }
            var resolveTcs = new TaskCompletionSource<INetService>();
            resolveServiceCompletion.Add(serviceInfo, resolveTcs);
            NativeMethods.CVTBonjourBridgeResolveService(nativeBonjourBridgePtr, serviceInfo.Name, serviceInfo.ServiceType, serviceInfo.Domain, serviceResolvedCallback, serviceResolveFailedCallback);
            return resolveTcs.Task;
        }
        
        /// <summary>
        /// The finalizer goes through the same teardown as Dispose, which may call StopBrowsing and
        /// the listener.
        /// </summary>
        ~AppleBonjourBrowser()
        {
            ReleaseUnmanagedResources();
        }
        
        /// <summary>
        /// Teardown runs before disposed is set, so the StopBrowsing call made inside
        /// ReleaseUnmanagedResources does not fail on ThrowIfDisposed. A second Dispose finds the
        /// pointer already zero, and teardown does nothing.
        /// </summary>
        void IDisposable.Dispose()
        {
            ReleaseUnmanagedResources();
            GC.SuppressFinalize(this);
            if (disposed)
            {
                return;
            }
            disposed = true;
        }

        /// <summary>
        /// Completes the pending resolve for the service named by the native callback. ipAddress is
        /// Base64 of raw address bytes whose layout is given by ipAddressType.
        /// </summary>
        private void HandleServiceResolved(string serviceName, string serviceType, string searchDomain, string ipAddress,  NativeIpAddressType ipAddressType,  int port)
        {
            if(disposed)
                return;
            
            if(IsDebugLogEnabled)
                Log.Debug("Network Service Discovery: Service Resolved {ServiceName} of type {ServiceType}", serviceName, serviceType);

            // The lookup key carries a null TXT record, so finding the entry depends on the
            // comparer matching a stored key that has a TXT record.
            NetServiceInfo serviceKey = new NetServiceInfo(serviceName, serviceType, searchDomain, null);
            if (resolveServiceCompletion.TryGetValue(serviceKey, out var resolveTcs))
            {
                try
                {
                    // Takes the stored key rather than the probe key, so the resulting NetService
                    // carries the INetServiceInfo the caller passed, TXT record included.
                    var serviceInfo = resolveServiceCompletion.Keys.First(k=> CustomNetServiceInfoInfoComparer.Equals(k, serviceKey) );
                    var address = ParseIPAddressFromBase64(ipAddress, ipAddressType);
                    var service = new NetService(serviceInfo, address, port);

                    // The result is set no sooner than 3000 ms after the native resolve. The
                    // continuation is bound to the current synchronization context; when none
                    // exists, FromCurrentSynchronizationContext throws, and the catch below faults
                    // the task.
                    Task.Delay(3000).ContinueWith(task =>
                    {
                        if (task.IsCompletedSuccessfully)
                        {
                            resolveTcs.TrySetResult(service);
                        }
                        else
                        {
                            resolveTcs.TrySetException(task.Exception ?? new Exception("Dealy resolved service task failed"));
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Network Service Discovery: Failed to process resolved service. ServiceName: {ServiceName}", serviceName);
                    resolveTcs.TrySetException(ex);
                }
                finally
                {
                    // The entry is removed right away, before the delayed result is set. A
                    // ResolveService call for the same service during that delay therefore starts
                    // a new native resolve instead of returning the pending task.
                    resolveServiceCompletion.Remove(serviceKey);
                }
            }
            else
            {
                Log.Warn("Network Service Discovery: ResolveService called for {ServiceName} but no TaskCompletionSource was found", serviceName);
            }
        }

        /// <summary>
        /// The native error code is only logged and embedded in the exception message; the caller's
        /// task faults with a plain Exception.
        /// </summary>
        private void HandleServiceResolveFailed(string serviceName, string serviceType, string searchDomain, int errorCode)
        {
            if(disposed)
                return;
            
            Log.Warn( "Network Service Discovery: Service resolution failed for {Name} of type {Type}: {ErrorJson}", serviceName, serviceType,  errorCode);
            NetServiceInfo serviceKey = new NetServiceInfo(serviceName, serviceType, searchDomain, null);
            if (resolveServiceCompletion.TryGetValue(serviceKey, out var resolveTcs))
            {
                resolveTcs.TrySetException(new Exception($"Failed to resolve service {serviceName} with error code {errorCode}"));
                resolveServiceCompletion.Remove(serviceKey);
            }
            else
            {
                Log.Warn("Network Service Discovery: ResolveService called for {ServiceName} but no TaskCompletionSource was found", serviceName);
            }
        }
      
        /// <summary>
        /// Called for each native state transition. It maps the native state to State and notifies
        /// the listener; failed, zero or undefined native states then also clear discovered
        /// services and stop native browsing.
        /// </summary>
        private void HandleBrowserStateChanged(NativeBonjourBrowserState state, int errorCode)
        {
            if(disposed)
                return;
            
            if (IsDebugLogEnabled)
            {
                Log.Debug("Network Service Discovery: Browsing state changed to {State}", state);
            }

            State = MapNativeStateToServiceBrowserState(state);
            browserEventsListener.OnBrowsingStateChanged(State);
            // A failed, zero or unknown native state forces a stop so the managed state does not
            // stay in Stopping. The native stop is called directly, because State is already Stopping here.
            if (state == NativeBonjourBrowserState.Failed || state == default || !EnumUtils<NativeBonjourBrowserState>.IsDefined(state))
            {
                discoveredServices.Clear();
                NativeMethods.CVTBonjourBridgeStopBrowsing(nativeBonjourBridgePtr);
            }
        }

      
        /// <summary>
        /// Replaces the stored entry with the incoming one. TryGetValue returns the stored element
        /// that the comparer judges equal, and the remove-then-add swaps it for the new info, so
        /// the next update's oldInfo carries the TXT record just reported. Updates for services
        /// never added are logged and not forwarded.
        /// </summary>
        private void HandleServiceUpdated(string serviceJsonString)
        {
            if(disposed)
                return;
            
            ProcessBrowserServiceInfoEvent(serviceJsonString, info =>
            {
                if(IsDebugLogEnabled)
                    Log.Debug("Network Service Discovery:  Service Updated: {ServiceName} of type: {ServiceType}", info.Name, info.ServiceType);
            
                if (discoveredServices.TryGetValue(info, out var oldInfo))
                {
                    discoveredServices.Remove(oldInfo);
                    discoveredServices.Add(info);
                    browserEventsListener.OnServiceUpdated(info, oldInfo);
                }
                else
                {
                    Log.Info("Network Service Discovery: Service {ServiceName} not found in discovered services list", info.Name);
                }
            });
        }

        /// <summary>
        /// The listener is told about a removal only when the service was in the set, so a removal
        /// after StopBrowsing cleared the set produces a warning and no event.
        /// </summary>
        private void HandleServiceRemoved(string serviceJsonString)
        {
            if(disposed)
                return;
            
            ProcessBrowserServiceInfoEvent(serviceJsonString, info =>
            {
                if(IsDebugLogEnabled)
                    Log.Debug("Network Service Discovery: Service Removed {Name} of type {ServiceType}", info.Name, info.ServiceType);
                if (discoveredServices.Remove(info))
                {
                    browserEventsListener.OnServiceRemoved(info);
                }
                else
                {
                    Log.Warn("Network Service Discovery: Service {ServiceName} not found in discovered services list", info.Name);
                }
            });
            
        }

        /// <summary>
        /// HashSet.Add returns false for a service that compares equal to a stored one, so a
        /// repeated add event logs a warning and does not notify the listener a second time.
        /// </summary>
        private void HandleServiceAdded(string serviceJsonString)
        {
            if(disposed)
                return;
            
            ProcessBrowserServiceInfoEvent(serviceJsonString, info =>
            {
                if(IsDebugLogEnabled)
                    Log.Debug("Network Service Discovery: Service Addeded {ServiceName} of type {ServiceType}", info.Name, info.ServiceType);
                
                if (discoveredServices.Add(info))
                {
                    browserEventsListener.OnServiceAdded(info);
                }
                else
                {
                    Log.Warn("Network Service Discovery: Service {ServiceName} already exists in discovered services list", info.Name);
                }
            });
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Guards public entry points; the private handlers instead check disposed and return
        /// without throwing.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("AppleBonjourBrowser", "The AndroidNsdBrowser has been disposed.");
            }
        }

        /// <summary>
        /// Idempotent because the pointer is zeroed after destruction. The map entry is removed
        /// before the native destroy, so any callback that still carries the old pointer finds no
        /// instance and is ignored. Pending resolves are cancelled after the bridge is gone, so no
        /// native resolve callback can complete them later.
        /// </summary>
        private void ReleaseUnmanagedResources()
        {
            if (nativeBonjourBridgePtr != IntPtr.Zero)
            {
                var state = State;
                // Stopping first sends the Stopping event to the listener and issues the native
                // stop before the bridge is destroyed.
                if (state is NetServiceBrowserState.Starting or NetServiceBrowserState.Browsing)
                {
                    Log.Info("Network Service Discovery: Releasing unmanaged resources while browsing is in progress. Stopping browsing first.");
                    StopBrowsing();
                }

                NativePtrToBrowserInstanceMap.Remove(nativeBonjourBridgePtr);
                NativeMethods.CVTBonjourBridgeDestroy(nativeBonjourBridgePtr);
                nativeBonjourBridgePtr = IntPtr.Zero;
                foreach (var pendingResolve in resolveServiceCompletion.Values)
                {
                    pendingResolve.TrySetCanceled();
                }
                resolveServiceCompletion.Clear();
            }
        }

        /// <summary>
        /// Turns one JSON payload into a NetServiceInfo and hands it to the callback. Empty input,
        /// a null result, a missing name, type or domain, or malformed JSON are logged and dropped.
        /// Only JsonException is caught, so an exception thrown by the callback reaches the native
        /// caller.
        /// </summary>
        private static void ProcessBrowserServiceInfoEvent(string serviceJsonString, Action<INetServiceInfo> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            if (string.IsNullOrEmpty(serviceJsonString))
            {
                Log.Error( "Network Service Discovery: JSON string cannot be null or empty");
                return;
            }

            try
            {   
                var serviceInfo = System.Text.Json.JsonSerializer.Deserialize<BonjourServiceInfoData>(serviceJsonString);
                
                if (serviceInfo == null || string.IsNullOrEmpty(serviceInfo.Name) || string.IsNullOrEmpty(serviceInfo.Type) || string.IsNullOrEmpty(serviceInfo.Domain))
                {
                    Log.Error("Network Service Discovery: Invalid service data in JSON. Required fields for Bonjour serrvice date are missing. JOSN {Json}", serviceJsonString);
                    return;
                }
                
                var netServiceInfo = new NetServiceInfo( serviceInfo.Name,  serviceInfo.Type,  serviceInfo.Domain, serviceInfo.TxtRecord);
                callback.Invoke(netServiceInfo);
            }
            catch (System.Text.Json.JsonException ex)
            {
                Log.Error(ex, "Network Service Discovery: Error deserializing Bonjour service data from JSON: {Json}", serviceJsonString);
            }
        }

        /// <summary>
        /// Callbacks from native code must be static methods for AOT marshalling. Each one maps the
        /// bridge pointer back to its browser through the static map and drops the call when the
        /// pointer is not registered.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.BrowserStateChangedCallBack))]
        private static void BrowserStateChangedCallback(IntPtr bridge, NativeBonjourBrowserState state, int errorCode)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleBrowserStateChanged(state, errorCode);
        }
 
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.ServiceAddedCallback))]
        // ReSharper disable once IdentifierTypo
        private static void ServiceAddedCallback(IntPtr bridge, string serviceJsonString)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleServiceAdded(serviceJsonString);
        }
        
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.ServiceAddedCallback))]
        // ReSharper disable once IdentifierTypo
        private static void ServiceRemovedCallback(IntPtr bridge, string serviceJsonString)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleServiceRemoved(serviceJsonString);
        }
        
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.ServiceUpdatedCallback))]
        // ReSharper disable once IdentifierTypo
        private static void ServiceUpdatedCallback(IntPtr bridge, string serviceJsonString)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleServiceUpdated(serviceJsonString);
        }
        
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.ServiceResolvedCallback))]
        private static void ServiceResolvedCallback(IntPtr bridge, string serviceName,
             string type,  string domain, string ipAddress, NativeIpAddressType ipAddressType, int port)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleServiceResolved(serviceName, type,  domain,  ipAddress, ipAddressType,  port);
        }
        
        [AOT.MonoPInvokeCallback(typeof(NativeMethods.ServiceResolveFailedCallback))]
        private static void ServiceResolveFailedCallback(IntPtr bridge, string serviceName,
            string type,   string domain, int errorCode)
        {
            if(NativePtrToBrowserInstanceMap.TryGetValue(bridge, out AppleBonjourBrowser browser) == false)
                return;
            
            browser.HandleServiceResolveFailed(serviceName, type, domain, errorCode);
        }

        /// <summary>
        /// Ready and Waiting count as Browsing, SetUp and Canceled as Stopped. Failed and any other
        /// value become Stopping, which HandleBrowserStateChanged follows with a native stop for
        /// Failed, zero or undefined values. For example, a Canceled event after StopBrowsing moves
        /// State from Stopping to Stopped.
        /// </summary>
        private static NetServiceBrowserState MapNativeStateToServiceBrowserState(NativeBonjourBrowserState nativeState)
        {
            return nativeState switch
            {
                NativeBonjourBrowserState.SetUp     => NetServiceBrowserState.Stopped, // Not started
                NativeBonjourBrowserState.Ready     => NetServiceBrowserState.Browsing, //  Ready to browse
                NativeBonjourBrowserState.Canceled  => NetServiceBrowserState.Stopped, // Stopped
                NativeBonjourBrowserState.Failed    => NetServiceBrowserState.Stopping, //  Failed
                NativeBonjourBrowserState.Waiting   => NetServiceBrowserState.Browsing,         // Waiting
                _ => NetServiceBrowserState.Stopping
            };
        }

        /// <summary>
        /// Decodes the Base64 bytes and checks their length against the declared family: 4 bytes
        /// for IPv4 and 16 for IPv6, so 24 Base64 characters decoding to 16 bytes pass the IPv6
        /// check. Bad Base64 is rethrown as ArgumentException, and so is the None type or any
        /// unknown type.
        /// </summary>
        private static IPAddress ParseIPAddressFromBase64(string base64Data,
           NativeIpAddressType ipAddressType)
        {
            if (string.IsNullOrEmpty(base64Data))
            {
                throw new ArgumentException("Base64 data is null or empty");
            }

            try
            {
                byte[] raw = Convert.FromBase64String(base64Data);

                switch (ipAddressType)
                {
                    case NativeIpAddressType.IPv4:
                        if (raw.Length != 4)
                            throw new ArgumentException($"Invalid IPv4 data length: {raw.Length}, expected 4");
                        return new IPAddress(raw);
                    case NativeIpAddressType.IPv6:
                        if (raw.Length != 16)
                            throw new ArgumentException($"Invalid IPv6 data length: {raw.Length}, expected 16");

                        // For IPv6, try to get scope ID from network interface
                        var ip = new IPAddress(raw);

                        // If this is a link-local address, try to determine scope ID
                        if (ip.IsIPv6LinkLocal)
                        {
                            // Interfaces that are up and whose names do not start with awdl, llw,
                            // pdp_ip or lo are ordered with en0 first, then other en* names, then
                            // the rest. For example, among en0, en1 and bridge0, the first one
                            // with a link-local IPv6 address wins in that order.
                            try
                            {
                                // Get network interfaces
                                var activeInterface = NetworkInterface.GetAllNetworkInterfaces()
                                    .Where(ni => ni.OperationalStatus == OperationalStatus.Up &&
                                                 !ni.Name.StartsWith("awdl") &&
                                                 !ni.Name.StartsWith("llw") &&
                                                 !ni.Name.StartsWith("pdp_ip") &&
                                                 !ni.Name.StartsWith("lo"))
                                    .OrderBy(ni => ni.Name == "en0" ? 0 : 1)  // Prefer en0 first
                                    .ThenBy(ni => ni.Name.StartsWith("en") ? 0 : 1)  // Prefer en* interfaces
                                    .FirstOrDefault(ni => ni.GetIPProperties().UnicastAddresses
                                        .Any(ua => ua.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 &&
                                                   ua.Address.IsIPv6LinkLocal));

                                if (activeInterface != null)
                                {
                                    var addr = activeInterface.GetIPProperties().UnicastAddresses
                                        .FirstOrDefault(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 &&
                                                             a.Address.IsIPv6LinkLocal);

                                    if (addr != null)
                                    {
                                        Log.Info("Apple Discovery: Selected interface {0} (ScopeId {1}) for platform {2}",
                                            activeInterface.Name,
                                            addr.Address.ScopeId,
                                            UnityEngine.Application.platform);

                                        // Create new address with interface scope ID
                                        return new IPAddress(raw, addr.Address.ScopeId);
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                // Any failure while querying interfaces is logged, and the address
                                // is returned without a scope ID rather than failing the resolve.
                                Log.Warn("Apple Discovery: Error obtaining ScopeId: {0}", ex.Message);
                            }
                        }

                        // Reached for global IPv6 addresses, and for link-local ones when no
                        // suitable interface or address was found.
                        return ip;
                   
                    
                    case NativeIpAddressType.None:
                    default:
                        throw new ArgumentException($"Unsupported IP address type: {ipAddressType}");
                }
            }
            catch (FormatException ex)
            {
                throw new ArgumentException("Invalid base64 format: " + ex.Message, ex);
            }
        }
        
       
        #endregion
    }
}
