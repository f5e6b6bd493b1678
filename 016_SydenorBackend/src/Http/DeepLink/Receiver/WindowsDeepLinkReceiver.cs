/*
 * Collects deep links on Windows from command-line arguments with the com.sydenor scheme and from
 * WindowsAppSingleton. Each link passes through the base class to the UI thread, so several
 * arguments are raised in order and the last one becomes LastReceivedDeepLink.
 */
using System;
using PeldaRia.Maths;
using Sydenor.Backend.PlatformSpecific.Windows;

namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public class WindowsDeepLinkReceiver : BaseDeepLinkReceiver, System.IDisposable
    {
        public WindowsDeepLinkReceiver()
        {
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                // Arguments that are not absolute URIs are skipped, and the scheme must match
                // exactly.
                if (Uri.TryCreate(arg, UriKind.Absolute, out var deepLinkUri) && deepLinkUri.Scheme == "com.sydenor")
                {
                    OnDeepLinkReceived(deepLinkUri.ToString());
                }
            }

            // Subscribe also returns a link that was already held, which is replayed here. Any
            // replayed link comes after the command-line links.
            var lastDeepLink = WindowsAppSingleton.Subscribe(OnDeepLinkReceived);
            if (lastDeepLink != null)
            {
                OnDeepLinkReceived(lastDeepLink);
            }
        }

        public void Dispose()
        {
            WindowsAppSingleton.Unsubscribe(OnDeepLinkReceived);
        }
    }
}
