/*
 * Raises DeepLinkReceived with each link string and exposes the last link received.
 */
using System;

namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public interface IDeepLinkReceiver
    {
        string LastReceivedDeepLink { get; }
        
        event Action<string> DeepLinkReceived;
    }
}
