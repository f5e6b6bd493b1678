/*
 * A WFTNP device that talks through a BLE hardware-interface wrapper built over a WFTNP TCP
 * client. It finds its endpoint again through Zeroconf when the connection becomes unavailable. On
 * an Unavailable status it replaces its service browser on the UI thread, browsing with itself as
 * listener, and shows Connecting. When a service whose name equals the device Name appears, it
 * resolves it, stops browsing, shows Disconnected and gives the client the new IP and port. A
 * browser that reports Stopped is disposed through OnBrowsingStateChanged.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.WahooFtnp.Tcp;
using Sydenor.Backend.Network.Tcp.Model;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Network.Zeroconf;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;
using INetServiceInfo = Sydenor.Backend.Network.Zeroconf.INetServiceInfo;

namespace Sydenor.Backend.Device.WahooFtnp
{
    public class WftnpDevice : BleDevice, INetServiceBrowserEventListener
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public const string WahooServiceType = "_wahoo-fitness-tnp._tcp";
        public const string DefaultServiceDomain = "local.";

        private readonly IPlatformProvider platformProvider;
        private readonly IWftnpClient wftnpClient;
        private readonly INetServiceBrowserFactory netServiceBrowserFactory;
        private INetServiceBrowser netServiceBrowser;

        /// <summary>
        /// The client and platform provider are null-checked inside the base call because the
        /// wrapper is built there, before this body runs.
        /// </summary>
        internal WftnpDevice(DeviceInfo info, IDeviceEnvironment settings, IWftnpClient wftnpClient, IPlatformProvider platformProvider,
            INetServiceBrowserFactory netServiceBrowserFactory, ICommandTransformer commandTransformer, IEventAggregator messenger = null) 
            : base(info, settings, new WftnpBleHwInterfaceWrapper(
                wftnpClient ?? throw new System.ArgumentNullException(nameof(wftnpClient)),
                platformProvider ?? throw new System.ArgumentNullException(nameof(platformProvider))), commandTransformer, messenger)
        {
            this.platformProvider = platformProvider;
            this.wftnpClient = wftnpClient;
            this.netServiceBrowserFactory = netServiceBrowserFactory ?? throw new System.ArgumentNullException(nameof(netServiceBrowserFactory));
            // Removed again in DoDisposeManaged before the client is disposed.
            this.wftnpClient.StatusChanged += WftnpClientOnStatusChanged;
        }

        //From Disconnect>Connect
        private void WftnpClientOnStatusChanged(object sender, TcpClientStatusEventArgs e)
        {
            // Only the Unavailable status starts rediscovery. All other status changes are
            // ignored.
            if (e.StatusChange.Status == TcpClientConnectionStatusType.Unavailable)
            {
                Log.Info("WftnpClient status changed to unavailable, trying to scan network");

                platformProvider.BeginOnUIThread(() =>
                {
                    //Stop last service browsing and sync with UI thread
                    StopBrowsingInternal();
                    
                    //Dispose current service browser and sync with UI thread
                    DisposeServiceBrowser();

                    // Kept in a local so the field is only assigned after StartBrowsing succeeds.
                    // On failure the local is disposed, and the field stays null from
                    // DisposeServiceBrowser.
                    INetServiceBrowser newNetServiceBrowser = null;
                    try
                    {
                        newNetServiceBrowser = netServiceBrowserFactory.CreateServiceBrowser();
                        newNetServiceBrowser.StartBrowsing(WahooServiceType, DefaultServiceDomain, this);
                        netServiceBrowser = newNetServiceBrowser;

                        //Change connection status indicator
                        ConnectionStatus = DeviceConnectionStatus.Connecting;

                        Log.Info("WftnpDevice start service discovery");
                    }
                    catch (System.Exception ex)
                    {
                        if (newNetServiceBrowser is System.IDisposable disposable)
                        {
                            disposable.Dispose();
                        }

                        Log.Error(ex, "WftnpDevice failed to start service discovery");
                    }
                });
            }
        }

        protected override BlePeripheralInfo LoadPeripheral(DeviceInfo info)
        {
            // The peripheral is looked up by the info's physical address through the wrapped
            // hardware interface.
            return hwInterface.GetPeripheral(info.PhysicalAddress);
        }

        //To Connected
        public void OnServiceAdded(INetServiceInfo serviceInfo)
        {
            // Matches only on exact name equality with this device's Name. Other services on the
            // network are ignored.
            if (serviceInfo != null && serviceInfo.Name == Name)
            {
                Log.Info("Net service discovery found wftnp device: {ServiceName}", serviceInfo.Name);

                TryToResolveServiceAsync(serviceInfo).AsyncCall();
            }
        }

        private async Task<bool> TryToResolveServiceAsync(INetServiceInfo netServiceInfo)
        {
            //Here we call resolveService method of browser to get valid ip address and port 
            Log.Debug("Try to resolve service {ServiceName}", netServiceInfo?.Name);
            try
            {
                // With ConfigureAwait(false) the code after this line can run off the UI thread,
                // including the status change and SetNewEndpoint.
                var netService = await netServiceBrowser.ResolveService(netServiceInfo).ConfigureAwait(false);
                if (netService != null && netService.IpAddress != null)
                {
                    Log.Debug("Service {ServiceName} was resolved [Ip: {IpAddress}, Port: {Port}]", netService.Info.Name, netService.IpAddress, netService.Port);

                    // Browsing stops once an address is known. If the browser then reports
                    // Stopped, OnBrowsingStateChanged disposes it.
                    StopBrowsingInternal();

                    //Change connection status indicator
                    ConnectionStatus = DeviceConnectionStatus.Disconnected;

                    // The client is pointed at the newly resolved address and port.
                    wftnpClient.SetNewEndpoint(netService.IpAddress.ToString(), netService.Port);

                    return true;
                }

                Log.Warn("Resolved service is null or ip address is null [ServiceName: {ServiceName}]", netServiceInfo?.Name);
                return false;
            }
            catch (Exception e)
            {
                // Every failure is turned into false. The browser keeps running, so a later
                // OnServiceAdded can try again.
                Log.Warn(e, "Failed to resolve service");
                return false;
            }
        }

        private void StopBrowsingInternal()
        {
            if (netServiceBrowser != null)
            {
                netServiceBrowser.StopBrowsing();
                Log.Debug("WftnpDevice - stop service discovery");
            }
        }

        /// <summary>
        /// Can be called repeatedly. The field is cleared, so later calls and StopBrowsingInternal
        /// do nothing until a new browser is assigned.
        /// </summary>
        private void DisposeServiceBrowser()
        {
            if (netServiceBrowser != null)
            {
                if (netServiceBrowser is IDisposable disposable)
                {
                    disposable.Dispose();
                }

                netServiceBrowser = null;
                Log.Debug("WftnpDevice - service discovery disposed");
            }
        }

        public void OnServiceRemoved(INetServiceInfo serviceInfo)
        {
            //Nothing
        }

        public void OnServiceUpdated(INetServiceInfo serviceInfo, INetServiceInfo previousServiceInfo)
        {
            //Nothing
        }

        public void OnBrowsingStateChanged(NetServiceBrowserState state)
        {
            // Any browser that ends in the Stopped state is disposed and the field is cleared.
            if (state == NetServiceBrowserState.Stopped)
            {
                DisposeServiceBrowser();
            }
        }

        /// <summary>
        /// The handler is removed before the client is disposed, so a status change raised during
        /// disposal cannot start a new browser.
        /// </summary>
        protected override void DoDisposeManaged()
        {
            wftnpClient.StatusChanged -= WftnpClientOnStatusChanged;
            wftnpClient.Dispose();

            DisposeServiceBrowser();

            base.DoDisposeManaged();
        }
    }
}
