/*
 * Tests the Windows Bonjour and Android NSD service browsers without their native libraries. The
 * Windows browser's native callbacks are invoked by reflection on its private methods. Its private
 * listener field is set the same way, because StartBrowsing needs the library. The Android
 * browser's start fails at the plugin call, yet the listener it was given stays attached, so the
 * tests drive it through its INsdCallbackProxyEventListener side. ImmediatePlatformProvider runs
 * every UI-thread action at once and counts it, which keeps each sequence synchronous and
 * checkable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Network.Zeroconf;
using Sydenor.Backend.Network.Zeroconf.Providers.Android;
using Sydenor.Backend.Network.Zeroconf.Providers.Windows;
using Xunit;

namespace Sydenor.Tests.Zeroconf
{
    public class ServiceBrowserTests
    {
        /// <summary>
        /// "Printer._ipp._tcp.local." gives Printer, _ipp._tcp and local, with the trailing dot
        /// dropped. A multi-label domain such as sub.local stays whole. A fullname without a domain
        /// part, or null, yields three nulls.
        /// </summary>
        [Theory]
        [InlineData("Printer._ipp._tcp.local.", "Printer", "_ipp._tcp", "local")]
        [InlineData("KICKR._wahoo-fitness-tnp._tcp.sub.local", "KICKR", "_wahoo-fitness-tnp._tcp", "sub.local")]
        [InlineData("Printer._ipp._tcp", null, null, null)]
        [InlineData(null, null, null, null)]
        public void WindowsFullNamesSplitIntoNameTypeAndDomain(string fullname, string name, string type, string domain)
        {
            Assert.Equal((name, type, domain), WindowsBonjourBrowser.ParseFullname(fullname));
        }

        [Fact]
        public async Task WindowsDiscoveryAnnouncesAServiceAgainOnlyWhenItChanged()
        {
            var listener = new RecordingListener();
            using var browser = new WindowsBonjourBrowser(new ImmediatePlatformProvider());
            SetListener(browser, listener);

            Discover(browser, "KICKR._wahoo-fitness-tnp._tcp.local.", "192.168.1.20", 36866, "aa-bb");
            // An identical second discovery raises no event. The changed address in the next call
            // raises OnServiceAdded again, not OnServiceUpdated. The unparsable fullname after
            // that is dropped without any event.
            Discover(browser, "KICKR._wahoo-fitness-tnp._tcp.local.", "192.168.1.20", 36866, "aa-bb");
            Discover(browser, "KICKR._wahoo-fitness-tnp._tcp.local.", "192.168.1.21", 36866, "aa-bb");
            Discover(browser, "broken", "192.168.1.22", 1, null);

            Assert.Equal(new[] { "added KICKR", "added KICKR" }, listener.Calls);
            // The name is given in lower case and still resolves to KICKR, so name lookup ignores
            // case. The result carries the latest address and the MAC that discovery stored under
            // MacAddressKey in the TXT record.
            var info = new NetServiceInfo("kickr", "_wahoo-fitness-tnp._tcp", "local", null);
            var service = await browser.ResolveService(info);
            Assert.Equal("192.168.1.21", service.IpAddress.ToString());
            Assert.Equal("aa-bb", service.Info.TxtRecord[ZeroConfConstants.MacAddressKey]);
            // A service that was never discovered resolves to null rather than throwing.
            Assert.Null(await browser.ResolveService(new NetServiceInfo("other", "_x._tcp", "local", null)));
        }

        [Fact]
        public void WindowsNativeScanFailureStopsBrowsing()
        {
            var listener = new RecordingListener();
            using var browser = new WindowsBonjourBrowser(new ImmediatePlatformProvider());
            SetListener(browser, listener);

            // ScanStarted moves the browser to Browsing. ScanFailed then passes through Stopping
            // to Stopped, and the listener hears each change.
            NativeState(browser, WindowsNativeBrowserStateType.ScanStarted);
            NativeState(browser, WindowsNativeBrowserStateType.ScanFailed);

            Assert.Equal(NetServiceBrowserState.Stopped, browser.State);
            Assert.Equal(new[] { "state Browsing", "state Stopping", "state Stopped" }, listener.Calls);
        }

        /// <summary>
        /// An empty type, a domain without its trailing dot, or a null domain throws
        /// ArgumentException before any state change is reported. A valid pair reaches the native
        /// call; the case of the domain does not matter.
        /// </summary>
        [Theory]
        [InlineData("", "local.", false)]
        [InlineData("_wahoo._tcp", "local", false)]
        [InlineData("_wahoo._tcp", null, false)]
        [InlineData("_wahoo._tcp", "LOCAL.", true)]
        public void AndroidStartChecksTypeAndDomainBeforeTheNativeCall(string type, string domain, bool valid)
        {
            var browser = new AndroidNsdBrowser(new ImmediatePlatformProvider());
            var listener = new RecordingListener();

            // No Java VM here, so a start that passes the checks fails at the plugin call and
            // reports Starting, then Stopped.
            var error = Assert.ThrowsAny<Exception>(() => browser.StartBrowsing(type, domain, listener));

            // Only the argument checks throw ArgumentException, so any other exception means the
            // start got as far as the native call.
            Assert.Equal(valid, !(error is ArgumentException));
            Assert.Equal(NetServiceBrowserState.Stopped, browser.State);
            Assert.Equal(valid ? new[] { "state Starting", "state Stopped" } : new string[0], listener.Calls);
        }

        [Fact]
        public void AndroidFollowsTheNativeBrowsingState()
        {
            var browser = new AndroidNsdBrowser(new ImmediatePlatformProvider());
            var listener = new RecordingListener();
            // The failed start still leaves the listener attached, and the callbacks below rely on
            // that.
            Assert.ThrowsAny<Exception>(() => browser.StartBrowsing("_wahoo._tcp", "local.", listener));
            var callbacks = (INsdCallbackProxyEventListener)browser;

            callbacks.OnBrowsingStateChanged(NetServiceBrowserState.Browsing);
            callbacks.OnServiceResolved(new NsdServiceData { Name = "KICKR", Type = "_wahoo._tcp", IpAddress = "10.0.0.2", Port = 1 });
            // StopBrowsing also needs the native plugin and throws. The state stays Browsing until
            // the native side reports Stopped.
            Assert.ThrowsAny<Exception>(() => browser.StopBrowsing());
            Assert.Equal(NetServiceBrowserState.Browsing, browser.State);
            callbacks.OnBrowsingStateChanged(NetServiceBrowserState.Stopped);

            Assert.Equal(NetServiceBrowserState.Stopped, browser.State);
            // A resolve the scan did not start announces no service.
            Assert.Equal(new[] { "state Starting", "state Stopped", "state Browsing", "state Stopped" }, listener.Calls);
        }

        [Fact]
        public void AndroidProxyHandsNativeCallsToTheUiThread()
        {
            var ui = new ImmediatePlatformProvider();
            var events = new RecordingProxyListener();
            var proxy = new NsdCallbackProxy(events, ui);

            // Seven native calls go in and five events come out. The malformed JSON reaches no
            // listener, and only one of the two discovery failures produces an event. Each
            // forwarded event goes through the provider exactly once.
            proxy.onDiscoveryStarted("_wahoo._tcp");
            proxy.onServiceFound("_wahoo._tcp", "KICKR");
            // The JSON's txtRecord becomes NsdServiceData.TxtRecord, and RecordingProxyListener
            // prints its single value, here 42.
            proxy.onServiceResolved("{\"name\":\"KICKR\",\"type\":\"_wahoo._tcp\",\"port\":36866,\"ipAddress\":\"10.0.0.2\",\"txtRecord\":{\"serial-number\":\"42\"}}");
            proxy.onServiceResolved("{not json");
            proxy.onServiceResolvedFailed("_wahoo._tcp", "KICKR", 3);
            proxy.onStopDiscoveryFailed("_wahoo._tcp", 1);
            proxy.onStartDiscoveryFailed("_wahoo._tcp", 1);

            Assert.Equal(new[] { "Browsing", "found KICKR", "resolved KICKR 10.0.0.2:36866 42", "failed KICKR 3", "Stopped" }, events.Calls);
            Assert.Equal(5, ui.Runs);
        }

        [Fact]
        public void DisposedBrowsersRefuseToStart()
        {
            // Even with valid arguments, both browsers refuse StartBrowsing with
            // ObjectDisposedException once disposed.
            var windows = new WindowsBonjourBrowser(new ImmediatePlatformProvider());
            IDisposable android = new AndroidNsdBrowser(new ImmediatePlatformProvider());
            windows.Dispose();
            android.Dispose();

            Assert.Throws<ObjectDisposedException>(() => windows.StartBrowsing("_x._tcp", "local.", new RecordingListener()));
            Assert.Throws<ObjectDisposedException>(() => ((INetServiceBrowser)android).StartBrowsing("_x._tcp", "local.", new RecordingListener()));
        }

        // The native library calls these back; here the test does, as the library would.
        private static void Discover(WindowsBonjourBrowser browser, string fullname, string ip, int port, string mac)
        {
            // Reflection binds these arguments by position, so their count and order must match
            // the private OnServiceDiscovery signature. Here that means fullname, host, MAC, IP
            // and port in those places; a mismatch fails at Invoke.
            Native(browser, "OnServiceDiscovery", IntPtr.Zero, fullname, "host.local", null, mac, ip, null, port, IntPtr.Zero, 0, 0);
        }

        private static void NativeState(WindowsBonjourBrowser browser, WindowsNativeBrowserStateType type)
        {
            Native(browser, "OnStateChanged", IntPtr.Zero, (int)type);
        }

        private static void Native(WindowsBonjourBrowser browser, string callback, params object[] args)
        {
            // GetMethod returns null when no private instance method has this name, and the
            // chained Invoke then throws NullReferenceException.
            typeof(WindowsBonjourBrowser).GetMethod(callback, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(browser, args);
        }

        // StartBrowsing would set it, but needs the native library.
        private static void SetListener(WindowsBonjourBrowser browser, INetServiceBrowserEventListener listener)
        {
            // GetField returns null if the private field is renamed, so SetValue would throw
            // NullReferenceException.
            typeof(WindowsBonjourBrowser).GetField("browserEventsListener", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(browser, listener);
        }

        private class ImmediatePlatformProvider : IPlatformProvider
        {
            /// <summary>
            /// Counts actions run through either method. The proxy test compares this count with
            /// the number of events that reach its listener.
            /// </summary>
            public int Runs { get; private set; }
            /// <summary>
            /// Runs the action synchronously on the caller's thread, so each callback has finished
            /// by the time the native call returns.
            /// </summary>
            public void BeginOnUIThread(Action action) => OnUIThread(action);
            public void OnUIThread(Action action)
            {
                Runs++;
                action();
            }
        }

        /// <summary>
        /// Turns each listener call into a string such as "added KICKR" or "state Browsing", so
        /// whole call sequences can be compared.
        /// </summary>
        private class RecordingListener : INetServiceBrowserEventListener
        {
            public List<string> Calls { get; } = new List<string>();
            public void OnServiceAdded(INetServiceInfo serviceInfo) => Calls.Add("added " + serviceInfo.Name);
            public void OnServiceRemoved(INetServiceInfo serviceInfo) => Calls.Add("removed " + serviceInfo.Name);
            public void OnServiceUpdated(INetServiceInfo serviceInfo, INetServiceInfo previousServiceInfo) => Calls.Add("updated " + serviceInfo.Name);
            public void OnBrowsingStateChanged(NetServiceBrowserState state) => Calls.Add("state " + state);
        }

        private class RecordingProxyListener : INsdCallbackProxyEventListener
        {
            public List<string> Calls { get; } = new List<string>();
            public void OnServiceAdded(string serviceType, string serviceName) => Calls.Add("found " + serviceName);
            public void OnServiceRemoved(string serviceType, string serviceName) => Calls.Add("lost " + serviceName);
            public void OnBrowsingStateChanged(NetServiceBrowserState state) => Calls.Add(state.ToString());
            public void OnServiceResolvedFailed(string serviceType, string serviceName, int errorJson) => Calls.Add($"failed {serviceName} {errorJson}");
            public void OnServiceResolved(NsdServiceData serviceInfo) =>
                Calls.Add($"resolved {serviceInfo.Name} {serviceInfo.IpAddress}:{serviceInfo.Port} {serviceInfo.TxtRecord.Values.Single()}");
        }
    }
}
