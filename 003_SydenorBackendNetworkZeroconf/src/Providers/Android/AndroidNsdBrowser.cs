/*
 * Adapts an Android Java network service discovery plugin to INetServiceBrowser through Unity's
 * Java bridge. Calls go down to the plugin object. Its callbacks come back through
 * NsdCallbackProxy, which turns resolve JSON into NsdServiceData and posts each event to the UI
 * thread when it has a platform provider, and then reaches the browser's explicit
 * INsdCallbackProxyEventListener methods. A found service reaches the outer listener only after an
 * internal resolve returns its TXT record. Browsing and caller-requested resolves therefore share
 * one native resolve path and are told apart by two collections keyed on name, type and the local
 * domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using UnityEngine;

namespace Sydenor.Backend.Network.Zeroconf.Providers.Android
{
    /// <summary>
    /// Holds no locks: State and both collections are changed by the public calls and by callbacks,
    /// which the proxy posts to the UI thread only when it was given a platform provider.
    /// </summary>
    public sealed class AndroidNsdBrowser : INetServiceBrowser, INsdCallbackProxyEventListener, IDisposable
    {
        /// <summary>
        /// Java class instantiated in the constructor; it must exist in the Android plugin and
        /// accept (context, callback proxy).
        /// </summary>
        private const string AndroidPluginName = "eu.evrinia.sydenor.android.nsd.NsdManagerBridge";
        /// <summary>
        /// The only domain StartBrowsing accepts. It is also stamped on every NetServiceInfo built
        /// from callbacks, because the Java callbacks carry only type and name.
        /// </summary>
        private const string DefaultAndroidDomain = "local.";
        private static readonly ILogger Log = PeldaRia.Logging.SydenorLogger.GetLogger();
        /// <summary>
        /// Shared comparer for resolveServiceCompletion and for finding the stored caller key in
        /// OnServiceResolved.
        /// </summary>
        private static readonly NetServiceInfoComparerExcludingTxtRecord CustomNetServiceInfoInfoComparer = new NetServiceInfoComparerExcludingTxtRecord();
        
        /// <summary>
        /// Java bridge object; stays null if the constructor failed.
        /// </summary>
        private readonly AndroidJavaObject pluginInstance;
        /// <summary>
        /// Implements the Java callback interface and forwards each event to this instance's
        /// explicit listener methods.
        /// </summary>
        private readonly NsdCallbackProxy nsdCallbackProxy;
        /// <summary>
        /// Set by StartBrowsing; cleared by ClearScanResourcesIfStopped and Dispose.
        /// </summary>
        private INetServiceBrowserEventListener browserEventsListener;

        /// <summary>
        /// Services found during browsing whose internal resolve is still pending;
        /// OnServiceResolved reports a service as added only while its entry is here.
        /// </summary>
        private readonly HashSet<INetServiceInfo> scanResolvingService = new HashSet<INetServiceInfo>(new NetServiceInfoComparerExcludingTxtRecord());
        /// <summary>
        /// Caller-started resolves, one task per service, completed or faulted from the resolve
        /// callbacks and then removed.
        /// </summary>
        private readonly Dictionary<INetServiceInfo, TaskCompletionSource<INetService>> resolveServiceCompletion = new Dictionary<INetServiceInfo, TaskCompletionSource<INetService>>(CustomNetServiceInfoInfoComparer);
        
        /// <summary>
        /// Set at the end of Dispose; public methods then throw and callbacks return early.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Failures are logged and swallowed, leaving pluginInstance null, so later calls into it
        /// throw.
        /// </summary>
        public AndroidNsdBrowser(IPlatformProvider platformProvider)
        {
            try
            {
                // Created first because the Java constructor takes it as its callback argument.
                nsdCallbackProxy = new NsdCallbackProxy(this, platformProvider);

                // The using declarations release these local Java references when the constructor
                // ends; the plugin keeps only the application context.
                using var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                using var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                using var applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
                
                pluginInstance = new AndroidJavaObject(AndroidPluginName, applicationContext, nsdCallbackProxy);
                Log.Info("Network Service Discovery: AndroidNsdBrowser plugin initialized with AndroidJavaProxy.");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Network Service Discovery: Error during BonjourService initialization: {Message}", ex.Message);
            }
        }

        /// <summary>
        /// Starts as Stopped, the enum's default value.
        /// </summary>
        public NetServiceBrowserState State { get; private set; }

        private bool IsDebugLogEnabled => Log.IsDebugEnabled;

        /// <summary>
        /// Checks run in order: disposed, service type, domain, state, listener. A null domain
        /// fails the case-insensitive Equals and throws ArgumentException.
        /// </summary>
        public void StartBrowsing(string serviceType, string domain, INetServiceBrowserEventListener listener)
        {
            ThrowIfDisposed();
            if (string.IsNullOrEmpty(serviceType))
            {
                throw new ArgumentException("Service type cannot be null or empty.", nameof(serviceType));
            }
            if (!DefaultAndroidDomain.Equals(domain, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Android platform supports only 'local.' domain browsing. Domain doesn't match this requirement", nameof(domain));
            }
            if (State != NetServiceBrowserState.Stopped)
            {
                throw new InvalidOperationException("Browsing is already in progress.");
            }

            browserEventsListener = listener ?? throw new ArgumentNullException(nameof(listener));

            try
            {
                // Starting is reported before the native call; Browsing arrives later from
                // onDiscoveryStarted.
                State = NetServiceBrowserState.Starting;
                browserEventsListener.OnBrowsingStateChanged(State);
                
                bool success = pluginInstance.Call<bool>("startBrowsing", serviceType);
                if (!success)
                {
                    // A false result is turned into an exception so it takes the same rollback
                    // path as a thrown one.
                    throw new Exception("Network Service Discovery: Service browsing start - native call failed");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Network Service Discovery: Error during Browsing start call: {Message}", ex.Message);
                // Rolling back to Stopped and notifying before the rethrow leaves the browser able
                // to start again.
                State = NetServiceBrowserState.Stopped;
                browserEventsListener.OnBrowsingStateChanged(State);
                throw;
            }
        }

        /// <summary>
        /// Does nothing unless Starting or Browsing, so a call while Stopping or Stopped returns
        /// silently.
        /// </summary>
        public void StopBrowsing()
        {
            ThrowIfDisposed();
            if (State != NetServiceBrowserState.Starting && State != NetServiceBrowserState.Browsing)
            {
                return;
            }

            var previousState = State;
            try
            {
                // The listener is not told of Stopping. Stopped comes later from
                // onDiscoveryStopped, which also drops the listener through
                // ClearScanResourcesIfStopped.
                State = NetServiceBrowserState.Stopping;
                bool success = pluginInstance.Call<bool>("stopBrowsing");
                if (IsDebugLogEnabled)
                {
                    Log.Debug("Network Service Discovery: Browsing service stopped. Native call result {Result}", success);
                }
                
                if (!success)
                {
                    throw new Exception("Network Service Discovery: Error during Browsing stop native call.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Network Service Discovery: Error during Browsing stop call: {Message}", ex.Message);
                // The previous state is restored so the caller can retry the stop.
                State = previousState;
                throw;
            }
        }

        /// <summary>
        /// The returned task completes later, when OnServiceResolved or OnServiceResolvedFailed
        /// receives the same name and type.
        /// </summary>
        public Task<INetService> ResolveService(INetServiceInfo serviceInfo)
        {
            ThrowIfDisposed();
            
            // A second request for a service still being resolved gets the same task, without a
            // second native call.
            if (resolveServiceCompletion.TryGetValue(serviceInfo, out var existingTcs))
            {
                Log.Warn("Network Service Discovery: ResolveService called for {ServiceName} but a previous resolve is still in progress", serviceInfo.Name);
                return existingTcs.Task;
            }

            var tcs = new TaskCompletionSource<INetService>();
            
            try
            {
                // Argument order for the plugin is type, then name.
                bool success = pluginInstance.Call<bool>("resolveService", serviceInfo.ServiceType, serviceInfo.Name);
                if (IsDebugLogEnabled)
                {
                    Log.Debug("Network Service Discovery: ResolveService called for {ServiceName} of type {ServiceType}. Native call resutl {Result}",  serviceInfo.Name, serviceInfo.ServiceType, success);
                }
                if (!success)
                {
                    throw new Exception($"Failed native call to initiate service resolution for {serviceInfo.Name} of type {serviceInfo.ServiceType}");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Network Service Discovery: Error during service resolution for {ServiceName}: {Message}", serviceInfo.Name, ex.Message);
                throw;
            }

            // The task is registered only after the plugin accepted the call; on failure nothing
            // is stored and the exception is thrown directly instead of through the task.
            resolveServiceCompletion.TryAdd(serviceInfo, tcs);
            return tcs.Task;
        }

        /// <summary>
        /// Explicit implementation, so it can only be called through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            pluginInstance?.Dispose();
            scanResolvingService.Clear();
            // Iterates a copy, because TrySetException may run continuations inline while the
            // dictionary is still live.
            foreach (var pendingResolve in resolveServiceCompletion.Values.ToList())
            {
                pendingResolve.TrySetException(new ObjectDisposedException(nameof(AndroidNsdBrowser), "The AndroidNsdBrowser has been disposed."));
            }
            resolveServiceCompletion.Clear();
            browserEventsListener = null;
            // Set last; callbacks that arrive afterwards return at their disposed check.
            disposed = true;
        }

        /// <summary>
        /// Started, stopped and start-failed events from the proxy all arrive here.
        /// </summary>
        void INsdCallbackProxyEventListener.OnBrowsingStateChanged(NetServiceBrowserState state)
        {
            if (disposed) return;

            if (IsDebugLogEnabled)
            {
                Log.Debug("Network Service Discovery: Browsing state changed to {State}", state);
            }
            
            State = state;
            // Each state change forgets pending internal resolves, so a result arriving afterwards
            // can still complete a caller task but no longer produces OnServiceAdded.
            scanResolvingService.Clear();
            browserEventsListener.OnBrowsingStateChanged(state);
            // Drops the listener when the new state is Stopped and nothing is pending.
            ClearScanResourcesIfStopped();

        }

        /// <summary>
        /// A found service is not forwarded yet; an internal resolve is started to fetch its TXT
        /// record.
        /// </summary>
        void INsdCallbackProxyEventListener.OnServiceAdded(string serviceType, string serviceName)
        {
            if (disposed) return;

            if (IsDebugLogEnabled)
            {
                Log.Debug("Network Service Discovery: Service Addeded {ServiceName} of type {ServiceType}", serviceName, serviceType);
            }

            // Lookup key: name and type from Java, fixed domain, no TXT record.
            var serviceKey = new NetServiceInfo(serviceName, serviceType, DefaultAndroidDomain, null);
            // Repeated found events for a pending service start only one internal resolve.
            if (!scanResolvingService.TryGetValue(serviceKey, out _))
            {
                try
                {
                    if (IsDebugLogEnabled)
                    {
                        Log.Debug("Network Service Discovery: Resolving service internally to get txtRecord");
                    }
                    // The service is recorded only if the plugin accepts the call; on false or an
                    // exception it is not reported as added for this scan.
                    if (pluginInstance.Call<bool>("resolveService", serviceType, serviceName))
                    {
                        scanResolvingService.Add(serviceKey);
                    }
                    else
                    {
                        Log.Error("Network Service Discovery: Failed to initiate native java plugin resolve service call for {ServiceName} of type {ServiceType}", serviceName, serviceType);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "Network Service Discovery: Error during resolve service call: {Message}", ex.Message);
                }
            }
        }

        void INsdCallbackProxyEventListener.OnServiceRemoved(string serviceType, string serviceName)
        {
            if (disposed) return;
            
            if (IsDebugLogEnabled)
            {
                Log.Debug("Network Service Discovery: Service Removed {Name} of type {ServiceType}", serviceName, serviceType);
            }
                
            var serviceKey = new NetServiceInfo(serviceName, serviceType, DefaultAndroidDomain, null);
            // The pending scan entry is dropped and the outer listener is told of the removal.
            scanResolvingService.Remove(serviceKey);
            // Null-conditional because the listener may already have been dropped; removal is
            // reported even if no add was sent, and the info has no TXT record.
            browserEventsListener?.OnServiceRemoved(serviceKey);
        }

        void INsdCallbackProxyEventListener.OnServiceResolvedFailed(string serviceType, string serviceName, int errorCode)
        {
            if (disposed) return;
            Log.Warn("Network Service Discovery: Service resolution failed for {Name} of type {Type}: {ErrorJson}", serviceName, serviceType, errorCode);
            // A failure clears both paths: the pending scan entry and any caller task for the same
            // service.
            var serviceKey = new NetServiceInfo(serviceName, serviceType, DefaultAndroidDomain, null);
            scanResolvingService.Remove(serviceKey);
            ClearScanResourcesIfStopped();

            // Check if there's a pending resolve task and fail it
            if (resolveServiceCompletion.TryGetValue(serviceKey, out var tcs))
            {
                // The caller's task faults with the native error code in its message.
                tcs.TrySetException(new Exception($"Failed to resolve service {serviceKey.Name} with error code {errorCode}"));
                resolveServiceCompletion.Remove(serviceKey);
            }
        }

        void INsdCallbackProxyEventListener.OnServiceResolved(NsdServiceData service)
        {
            if (disposed) return;
            if (IsDebugLogEnabled)
            {
                Log.Debug("Network Service Discovery: : Service Resolved {ServiceName} of type {ServiceType}", service.Name, service.Type);
            }
                
            // One native result serves both a caller's resolve and a pending scan for the same
            // service.
            var serviceKey = new NetServiceInfo(service.Name, service.Type, DefaultAndroidDomain, null);

            if (resolveServiceCompletion.TryGetValue(serviceKey, out var tcs))
            {
                Log.Debug("Network Service Discovery: try complete TaskCompletionSource for service {ServiceName} of type {ServiceType}", service.Name, service.Type);
                try
                {
                    // An empty or unparsable address faults the caller's task; finally still
                    // removes its entry.
                    if (string.IsNullOrEmpty(service.IpAddress) || !IPAddress.TryParse(service.IpAddress, out var ipAddress))
                    {
                        throw new Exception($"Invalid IP address for service {service.Name}: '{service.IpAddress}'");
                    }

                    // Only IPv6 link-local addresses need a scope to be usable.
                    if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6 && ipAddress.IsIPv6LinkLocal)
                    {
                        ipAddress = ApplyScopeIdIfLinkLocal(ipAddress);
                    }
                    
                    // Built on the caller's stored key rather than serviceKey, so Info is the
                    // INetServiceInfo the caller passed, with whatever TXT record it carried.
                    var serviceInfo = new NetService(resolveServiceCompletion.Keys.First(k => CustomNetServiceInfoInfoComparer.Equals(k, serviceKey)), ipAddress, service.Port);
                    tcs.TrySetResult(serviceInfo);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
                finally
                {
                    // Remove the task completion source
                    resolveServiceCompletion.Remove(serviceKey);
                }
            }

            // Reports the add only if this service's scan resolve was still pending, now with the
            // resolved TXT record.
            if (scanResolvingService.Remove(serviceKey))
            {
                if (IsDebugLogEnabled)
                {
                    Log.Debug("Network Service Discovery:: Service {ServiceName} of type {ServiceType} resolved successfully - provide txtRecord to complete service add action", service.Name, service.Type);
                }
                browserEventsListener.OnServiceAdded(new NetServiceInfo(service.Name, service.Type, DefaultAndroidDomain, service.TxtRecord));
            }
            ClearScanResourcesIfStopped();
        }

        /// <summary>
        /// Gives a link-local IPv6 address the scope id of a chosen local interface; returns the
        /// input unchanged for any other address.
        /// </summary>
        private IPAddress ApplyScopeIdIfLinkLocal(IPAddress address)
        {
            if (address.AddressFamily != AddressFamily.InterNetworkV6 || !address.IsIPv6LinkLocal)
                return address;

            try
            {
                // Keeps interfaces that are up and whose names lack the excluded patterns, ranks
                // wlan0 first, then other wlan*, then eth*, and takes the first with an IPv6
                // link-local unicast address. Example: if wlan0 and eth0 both qualify, wlan0 wins.
                var selectedInterface = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                    .Where(ni => !ni.Name.StartsWith("v4-") && !ni.Name.Contains("p2p") && !ni.Name.Contains("dummy") && !ni.Name.Contains("tun") && !ni.Name.Contains("sit"))
                    .OrderByDescending(ni => ni.Name.Equals("wlan0"))
                    .ThenByDescending(ni => ni.Name.StartsWith("wlan"))
                    .ThenByDescending(ni => ni.Name.StartsWith("eth"))
                    .FirstOrDefault(ni => ni.GetIPProperties().UnicastAddresses.Any(ua => 
                        ua.Address.AddressFamily == AddressFamily.InterNetworkV6 && ua.Address.IsIPv6LinkLocal));

                if (selectedInterface != null)
                {
                    var ipProps = selectedInterface.GetIPProperties();
                    // Find the corresponding unicast address to get the ScopeId
                    var unicastAddr = ipProps.UnicastAddresses
                        .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetworkV6 && a.Address.IsIPv6LinkLocal);
                    
                    if (unicastAddr != null)
                    {
                        Log.Info("Android Discovery: Selected primary interface {0} (ScopeId {1}) for address {2}",
                            selectedInterface.Name, unicastAddr.Address.ScopeId, address);
                        
                        // Same address bytes with the interface scope; for example, fe80::1 with
                        // ScopeId 3 becomes fe80::1%3.
                        return new IPAddress(address.GetAddressBytes(), unicastAddr.Address.ScopeId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Fallback to non-scoped address if interface lookup fails
                Log.Warn("Android Discovery: Error obtaining ScopeId: {0}", ex.Message);
            }

            // Unchanged if no interface or address matched, or if the lookup threw.
            return address;
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(AndroidNsdBrowser), "The AndroidNsdBrowser has been disposed.");
            }
        }
        
        /// <summary>
        /// Drops the listener only once browsing has stopped and no scan resolves are pending; the
        /// next StartBrowsing supplies a new one.
        /// </summary>
        private void ClearScanResourcesIfStopped()
        {
            if (State == NetServiceBrowserState.Stopped && scanResolvingService.Count == 0)
            {
                scanResolvingService.Clear();
                browserEventsListener = null;
            }
        }
    }

    /// <summary>
    /// Java-facing callback object. Its lowercase method names must match the Java interface. Each
    /// event goes to the listener through OnUIThread when a platform provider exists, otherwise on
    /// the calling Java thread.
    /// </summary>
    public class NsdCallbackProxy : AndroidJavaProxy
    {
        private static readonly ILogger Log = PeldaRia.Logging.SydenorLogger.GetLogger();

        private readonly INsdCallbackProxyEventListener callbackProxyEventListener;
        /// <summary>
        /// May be null; callbacks then run on the thread the plugin calls from.
        /// </summary>
        private readonly IPlatformProvider syncContextProvider;

        public NsdCallbackProxy(INsdCallbackProxyEventListener eventListener, IPlatformProvider platformProvider) : base("eu.evrinia.sydenor.android.nsd.INsdCallback")
        {
            callbackProxyEventListener = eventListener ?? throw new ArgumentNullException(nameof(eventListener));
            syncContextProvider = platformProvider;
        }

        public void onServiceFound(string serviceType, string serviceName)
        {
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener.OnServiceAdded(serviceType, serviceName));
                return;
            }

            callbackProxyEventListener.OnServiceAdded(serviceType, serviceName);
        }

        public void onServiceLost(string serviceType, string serviceName)
        {
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener.OnServiceRemoved(serviceType, serviceName));
                return;
            }

            callbackProxyEventListener.OnServiceRemoved(serviceType, serviceName);
        }

        /// <summary>
        /// serviceType is ignored; started maps to Browsing, and stopped or start failure map to
        /// Stopped.
        /// </summary>
        public void onDiscoveryStarted(string serviceType)
        {
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener?.OnBrowsingStateChanged(NetServiceBrowserState.Browsing));
                return;
            }
            callbackProxyEventListener?.OnBrowsingStateChanged(NetServiceBrowserState.Browsing);
        }

        public void onDiscoveryStopped(string serviceType)
        {
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener?.OnBrowsingStateChanged(NetServiceBrowserState.Stopped));
                return;
            }
            callbackProxyEventListener?.OnBrowsingStateChanged(NetServiceBrowserState.Stopped);
        }

        /// <summary>
        /// The error code is not passed on; the browser only sees Stopped.
        /// </summary>
        public void onStartDiscoveryFailed(string serviceType, int errorCode)
        {
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener?.OnBrowsingStateChanged( NetServiceBrowserState.Stopped));
                return;
            }
            callbackProxyEventListener?.OnBrowsingStateChanged( NetServiceBrowserState.Stopped);
        }

        /// <summary>
        /// Only logs; the browser's State is not changed.
        /// </summary>
        public void onStopDiscoveryFailed(string serviceType, int errorCode)
        {
            Log.Error("Failed to stop discovery. Service Type:{ServiceType}, ErrorCode: {ErrorCode}", serviceType, errorCode);
        }

        /// <summary>
        /// The JSON is parsed before posting. Empty or invalid JSON is logged and dropped, and no
        /// browser method is called.
        /// </summary>
        public void onServiceResolved(string serviceJson)
        {
            CheckAndProcessJsonString(serviceJson, (NsdServiceData service) =>
            {
                if (syncContextProvider != null)
                {
                    syncContextProvider.OnUIThread(() => callbackProxyEventListener.OnServiceResolved(service));
                    return;
                }
                callbackProxyEventListener.OnServiceResolved(service);
            });
        }

        public void onServiceResolvedFailed(string serviceType, string serviceName, int errorCode)
        {
            Log.Warn("Service resolution failed for serviceType: {ServiceType} serviceName: {ServiceName} with error code: {ErrorCode}", serviceType, serviceName, errorCode);
            if (syncContextProvider != null)
            {
                syncContextProvider.OnUIThread(() => callbackProxyEventListener.OnServiceResolvedFailed(serviceType, serviceName, errorCode));
                return;
            }
            callbackProxyEventListener.OnServiceResolvedFailed(serviceType, serviceName, errorCode);
        }

        /// <summary>
        /// The callback is required and validation is optional. Only JsonException is caught; other
        /// exceptions propagate to the Java caller.
        /// </summary>
        private static void CheckAndProcessJsonString<T>(string serviceJsonString, Action<T> callback, Func<T, bool> validationFunc = null) where T : class
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            if (string.IsNullOrEmpty(serviceJsonString))
            {
                Log.Error("JSON string cannot be null or empty");
                return;
            }

            try
            {
                var deserializedObject = System.Text.Json.JsonSerializer.Deserialize<T>(serviceJsonString);

                if (validationFunc == null || validationFunc.Invoke(deserializedObject))
                {
                    callback(deserializedObject);
                }
                else
                {
                    Log.Warn("Deserialized data did not pass validation. JSON: {Json}", serviceJsonString);
                }
            }
            catch (System.Text.Json.JsonException jsonEx)
            {
                Log.Error(jsonEx, "Error deserializing Bonjour service data from JSON: {Json}", serviceJsonString);
            }
        }
    }

    /// <summary>
    /// Shape of the resolve JSON; the lowercase names map to its fields, and IpAddress is parsed
    /// later in OnServiceResolved.
    /// </summary>
    [Serializable]
    public class NsdServiceData
    {
        [System.Text.Json.Serialization.JsonPropertyName("name")]
        public string Name { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("type")]
        public string Type { get; set; }
        /// <summary>
        /// Copied into the NetServiceInfo given to OnServiceAdded.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("txtRecord")]
        public Dictionary<string, string> TxtRecord { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("port")]
        public int Port { get; set; }
        [System.Text.Json.Serialization.JsonPropertyName("ipAddress")]
        public string IpAddress { get; set; }
    }
}
