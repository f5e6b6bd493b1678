/*
 * Events from NsdCallbackProxy, already moved to the UI thread when a provider exists;
 * AndroidNsdBrowser implements them.
 */
namespace Sydenor.Backend.Network.Zeroconf.Providers.Android
{
    public interface INsdCallbackProxyEventListener
    {
        void OnServiceAdded(string serviceType, string serviceName);
        void OnServiceRemoved(string serviceType, string serviceName);
        void OnBrowsingStateChanged(NetServiceBrowserState state);
        void OnServiceResolvedFailed(string serviceType, string serviceName, int errorJson);
        void OnServiceResolved(NsdServiceData serviceInfo);
    }
}
