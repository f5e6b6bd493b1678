using System;
using Caliburn.Micro;
using Sydenor.Backend.Network.Zeroconf.Providers.Android;
using Sydenor.Backend.Network.Zeroconf.Providers.Apple;
using Sydenor.Backend.Network.Zeroconf.Providers.Windows;
using UnityEngine;

namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Gives each call a new browser for the platform the app runs on: Bonjour on Windows and Apple
    /// platforms, the NSD plugin on Android.
    /// </summary>
    public class NetServiceBrowserFactory : INetServiceBrowserFactory
    {
        private readonly IPlatformProvider platformProvider;

        public NetServiceBrowserFactory(IPlatformProvider platformProvider)
        {
            this.platformProvider = platformProvider ?? throw new ArgumentNullException(nameof(platformProvider));
        }

        /// <exception cref="PlatformNotSupportedException">thrown on a platform with no browser</exception>
        public INetServiceBrowser CreateServiceBrowser()
        {
            return Application.platform switch
            {
                RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsEditor => new WindowsBonjourBrowser(platformProvider),
                RuntimePlatform.OSXPlayer or RuntimePlatform.OSXEditor or RuntimePlatform.IPhonePlayer or RuntimePlatform.tvOS => new AppleBonjourBrowser(),
                RuntimePlatform.Android => new AndroidNsdBrowser(platformProvider),
                _ => throw new PlatformNotSupportedException($"No network service browser for {Application.platform}")
            };
        }
    }
}
