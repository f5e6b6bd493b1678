/*
 * Shared base for platform receivers. OnDeepLinkReceived moves work to the UI thread, then records
 * the URL as LastReceivedDeepLink before raising DeepLinkReceived, so a handler reading the
 * property sees the new value.
 */
using System;
using Caliburn.Micro;

namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public abstract class BaseDeepLinkReceiver : IDeepLinkReceiver
    {
        /// <inheritdoc cref="IDeepLinkReceiver.LastReceivedDeepLink"/>
        public string LastReceivedDeepLink { get; private set; }

        /// <inheritdoc cref="IDeepLinkReceiver.DeepLinkReceived"/>
        public event Action<string> DeepLinkReceived;

        protected void OnDeepLinkReceived(string absoluteUrl)
        {
            Execute.OnUIThread(() =>
            {
                LastReceivedDeepLink = absoluteUrl;
                DeepLinkReceived?.Invoke(absoluteUrl);
            });
        }
    }
}
