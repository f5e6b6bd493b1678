/*
 * Receives links from the Unity engine: the constructor subscribes to
 * Application.deepLinkActivated and replays Application.absoluteURL when it is set. Dispose
 * removes the subscription.
 */
using UnityEngine;

namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public class BasicDeepLinkReceiver : BaseDeepLinkReceiver, System.IDisposable
    {
        public BasicDeepLinkReceiver()
        {
            Application.deepLinkActivated += OnDeepLinkReceived;

            // For receiving pending deeplinks (cold start)
            if (!string.IsNullOrEmpty(Application.absoluteURL))
            {
                OnDeepLinkReceived(Application.absoluteURL);
            }
        }

        public void Dispose()
        {
            Application.deepLinkActivated -= OnDeepLinkReceived;
        }
    }
}
