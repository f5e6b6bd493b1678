/*
 * Device adapter for the WFTNP interface. It discovers devices by Zeroconf browsing for
 * WftnpDevice.WahooServiceType and creates WftnpDevice instances over a retrying TCP client.
 * StartScanInternal creates a fresh browser with this adapter as listener. Each added service is
 * recorded in the scan cache and published as discovered when connectible, then resolved
 * asynchronously and recorded again. Created devices are kept by address in DevicesInternal, which
 * is replaced by an enlarged copy rather than changed in place. State follows the reachability
 * reported by the network-checking manager, except while Disable has turned the adapter off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Device.WahooFtnp.Model;
using Sydenor.Backend.Device.WahooFtnp.Tcp;
using Sydenor.Backend.Network.Retry;
using Sydenor.Backend.Network.Tcp.Retry;
using Sydenor.Backend.Network.Zeroconf;
using Sydenor.Backend.NetworkChecking;
using Sydenor.Backend.NetworkChecking.Model;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Device.WahooFtnp
{
    public class WahooFtnpDeviceAdapter : DeviceAdapter, INetServiceBrowserEventListener
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Merges advertisement data per MAC address. It is cleared at every scan start and also
        /// updated with the info of each created device.
        /// </summary>
        private readonly ScanDevicesCache scanDevicesCache = new ScanDevicesCache();
        
        /// <summary>
        /// Holds the browser of the current scan. StopScanInternal sets it back to null.
        /// </summary>
        private INetServiceBrowser netServiceBrowser;
        private readonly INetServiceBrowserFactory netServiceBrowserFactory;
        private readonly IPlatformProvider platformProvider;
        private readonly IClock clock;
        private readonly IRetryPolicyFactory retryPolicyFactory;
        
        /// <summary>
        /// While false, network status changes no longer alter State. Only Enable sets it back to
        /// true.
        /// </summary>
        private bool isEnabled = true;
        
        private readonly INetworkCheckingManager networkCheckingManager;
        
        public WahooFtnpDeviceAdapter(
            INetServiceBrowserFactory netServiceBrowserFactory,
            IPlatformProvider platformProvider,
            INetworkCheckingManager networkCheckingManager,
            IDeviceEnvironment settings,
            IClock clock,
            IRetryPolicyFactory retryPolicyFactory,
            ICommandTransformerFactory commandTransformerFactory,
            IEventAggregator messenger = null,
            IDeviceInfoTelemetryReporter deviceInfoTelemetry = null) 
            : base(settings, commandTransformerFactory, messenger, deviceInfoTelemetry)
        {
            this.platformProvider = platformProvider ?? throw new ArgumentNullException(nameof(platformProvider));
            this.clock = clock ?? throw new ArgumentNullException(nameof(clock));
            this.netServiceBrowserFactory = netServiceBrowserFactory ?? throw new ArgumentNullException(nameof(netServiceBrowserFactory));
            this.retryPolicyFactory = retryPolicyFactory ?? throw new ArgumentNullException(nameof(retryPolicyFactory));
            this.networkCheckingManager = networkCheckingManager ?? throw new ArgumentNullException(nameof(networkCheckingManager));

            // This handler is removed in DoDisposeManaged. Without that, the manager would keep
            // calling into the disposed adapter.
            this.networkCheckingManager.StatusChanged += NetworkCheckingManagerOnStatusChanged;
        }

        protected override ConnectionInterface Interface => ConnectionInterface.WFTNP;
        
        protected override bool StartScanInternal()
        {
            // A browser that is still running is stopped and disposed first, so only one browser
            // reports to this listener at a time.
            if (netServiceBrowser != null && netServiceBrowser.State != NetServiceBrowserState.Stopped)
            {
                Log.Warn("StartScanInternal called but netServiceBrowser is not stopped. Current state: {State}", netServiceBrowser.State);
                StopScanInternal();
            }
            
            try
            {
                // Cleared first so the merged data reflects only advertisements seen during this
                // scan.
                scanDevicesCache.ClearItems();
                
                netServiceBrowser = netServiceBrowserFactory.CreateServiceBrowser();
                netServiceBrowser.StartBrowsing(WftnpDevice.WahooServiceType, WftnpDevice.DefaultServiceDomain, this);

                return true;
            }
            catch (Exception ex)
            {
                // Any failure to create or start the browser is logged, and the method reports
                // false instead of throwing.
                Log.Error(ex, "Error Starting Bonjour Service Browser for {ServiceType}, {ErrorMsg}", WftnpDevice.WahooServiceType, ex.Message);
            }
            
            return false;
        }

        protected override void StopScanInternal()
        {
            if (netServiceBrowser == null)
            {
                return;
            }

            // StopBrowsing is only called on a running browser. Disposal and clearing the field
            // happen in either case.
            if (netServiceBrowser.State != NetServiceBrowserState.Stopped)
            {
                netServiceBrowser.StopBrowsing();
            }

            if (netServiceBrowser is IDisposable disposable)
            {
                disposable.Dispose();
            }

            netServiceBrowser = null;
        }

        /// <summary>
        /// Returns null while the adapter is Unavailable or when the info is for another interface.
        /// Throws for null info. Returns the existing device when one was already created for that
        /// address.
        /// </summary>
        public override BaseDevice CreateDevice(DeviceInfo deviceInfo)
        {
            // This check comes before the null check, so a null info on an unavailable adapter
            // returns null instead of throwing.
            if (State == DeviceAdapterState.Unavailable)
            {
                return null;
            }

            if (deviceInfo == null)
            {
                throw new ArgumentNullException(nameof(deviceInfo));
            }
            
            if (deviceInfo.Interface != ConnectionInterface.WFTNP)
            {
                return null;
            }

            // Reusing the stored device keeps one device, and one TCP client, per address.
            if (IsDeviceCreated(deviceInfo))
            {
                Log.Debug("Device [{Device}] already exists!", deviceInfo.ToLogObject());
                return DevicesInternal[deviceInfo.Address];
            }

            // Each device gets its own retrying WFTNP client built on its own retrying TCP client.
            var wftnpClient = new RetryWftnpClient(new RetryTcpClient(retryPolicyFactory), retryPolicyFactory, clock);
            var commandTransformer = CommandTransformerFactory.GetTransformer(deviceInfo);
            var wftnpDevice = new WftnpDevice(deviceInfo, EnvironmentSettings, wftnpClient, platformProvider, netServiceBrowserFactory, commandTransformer, messenger);

            scanDevicesCache.Update(deviceInfo);
            
            // The dictionary initializer's Add throws ArgumentException if the address key is
            // already present. Code holding the previous dictionary keeps seeing the old contents.
            DevicesInternal = new Dictionary<string, BaseDevice>(DevicesInternal) {{wftnpDevice.Address, wftnpDevice}};
            Log.Debug("Device [{Device}] created!", deviceInfo.ToLogObject());
            
            return wftnpDevice;
        }

        public override SignalStrength SignalStrength(string deviceAddress)
        {
            // Always reports raw value 1 with a fresh timestamp. Since 1 >= -20, this converts to
            // 100 percent for every address.
            return  new SignalStrength(1);
        }

        /// <summary>
        /// Reset runs before the network handler is removed and the browser is disposed. The base
        /// class disposal runs last.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            Reset();
            networkCheckingManager.StatusChanged -= NetworkCheckingManagerOnStatusChanged;
            
            if (netServiceBrowser is IDisposable disposable)
            {
                disposable.Dispose();
            }
            
            base.DoDisposeManaged();
        }

        void INetServiceBrowserEventListener.OnServiceAdded(INetServiceInfo serviceInfo)
        {
            if (serviceInfo == null)
            {
                Log.Warn("Service Added called but serviceInfo is null");
                return;
            }

            Log.Info("Serivce Added {ServiceName}", serviceInfo.Name);
            // The unresolved advertisement is recorded first, so the device can be known before
            // resolution finishes.
            AddOrUpdateDeviceInfo(new WftnpAdvertisementInfo(serviceInfo));
            
            // Runs in the background. Its resolved data is merged later through the same
            // AddOrUpdateDeviceInfo path.
            ResolveServiceAsync(serviceInfo).AsyncCall();
        }
        
        /// <summary>
        /// Merges new advertisement data into the cache, stores the merged DeviceInfo, and
        /// publishes the device when possible. GetInfo may return null, and that null is still
        /// stored under the MAC address. A discovery message is only published when the info exists
        /// and the advertisement is connectible.
        /// </summary>
        private void AddOrUpdateDeviceInfo(WftnpAdvertisementInfo newAdvInfo)
        {
            var info = scanDevicesCache.Update(newAdvInfo);
            var deviceInfo = scanDevicesCache.GetInfo(info.MacAddress);
            DiscoveredDevicesInternal[info.MacAddress] = deviceInfo;
            
            if (deviceInfo != null && info.Connectible)
            {
                PublishDiscoveredDeviceMessage(deviceInfo);
            }
        }

        private async Task ResolveServiceAsync(INetServiceInfo serviceInfo)
        {
            if (serviceInfo == null)
            {
                throw new ArgumentNullException(nameof(serviceInfo));
            }
            
            // Uses whatever browser the field holds when the call runs. A null result leaves the
            // cache unchanged.
            INetService netService = await netServiceBrowser.ResolveService(serviceInfo);
            if (netService != null)
            {
                AddOrUpdateDeviceInfo(new WftnpAdvertisementInfo(netService));
            }
        }

        void INetServiceBrowserEventListener.OnServiceRemoved(INetServiceInfo serviceInfo)
        {
            Log.Info("Serivce Removed {ServiceName}", serviceInfo.Name);
        }
        
        void INetServiceBrowserEventListener.OnServiceUpdated(INetServiceInfo serviceInfo, INetServiceInfo previousServiceInfo)
        {
            Log.Info("Serivce Update {ServiceName}", serviceInfo.Name);
        }

        void INetServiceBrowserEventListener.OnBrowsingStateChanged(NetServiceBrowserState state)
        {
            Log.Info("Browser State Changed - State {ServiceName}", state);
        }

        /// <summary>
        /// The flag is cleared first so network callbacks cannot turn the adapter back on.
        /// Unavailable makes CreateDevice return null. The devices are copied into an array,
        /// released, and that same array is returned so the caller knows which devices were
        /// dropped.
        /// </summary>
        public BaseDevice[] Disable()
        {
            isEnabled = false;
            State = DeviceAdapterState.Unavailable;
            
            var devices = GetDevices().ToArray();
            foreach (var device in devices)
            {
                ReleaseDevice(device);
            }
            
            Reset();
            Log.Info("WftnpDeviceAdapter was disabled [Connected devices: {ConnectedDevicesCount}]", devices.Length);

            return devices;
        }

        /// <summary>
        /// The flag is set even when the network is unreachable. A later reachable status then
        /// turns the adapter on through NetworkCheckingManagerOnStatusChanged.
        /// </summary>
        public void Enable()
        {
            isEnabled = true;
            if (State == DeviceAdapterState.On)
            {
                return;
            }
            
            if (networkCheckingManager.CurrentStatus.IsNetworkReachable)
            {
                State = DeviceAdapterState.On;
                Log.Info("WFTNP device adapter enabled [Network status: {NetworkStatus}]", networkCheckingManager.CurrentStatus);
            }
            else
            {
                Log.Warn("WFTNP device adapter cannot be enabled [Network status: {NetworkStatus}]", networkCheckingManager.CurrentStatus);
            }
        }
        
        /// <summary>
        /// State changes are posted to the UI thread with BeginOnUIThread. The log line runs before
        /// the posted change, so the State it logs can still be the previous value.
        /// </summary>
        private void NetworkCheckingManagerOnStatusChanged(NetworkCheckingStatus newStatus)
        {
            if (!isEnabled)
            {
                return;
            }
            
            // Both branches compare against the current State, so a status that matches the
            // adapter's state posts nothing.
            if (newStatus.IsNetworkReachable && State != DeviceAdapterState.On)
            {
                platformProvider.BeginOnUIThread(() => { State = DeviceAdapterState.On; });
                Log.Info("WFTNP device adapter set state via Network status [State: {State},  Network status: {NetworkStatus}]", State,
                    networkCheckingManager.CurrentStatus);
            }

            if (!newStatus.IsNetworkReachable && State != DeviceAdapterState.Unavailable)
            {
                platformProvider.BeginOnUIThread(() => { State = DeviceAdapterState.Unavailable; });
                Log.Info("WFTNP device adapter set state via Network status [State: {State},  Network status: {NetworkStatus}]", State,
                    networkCheckingManager.CurrentStatus);
            }
        }
    }
}
