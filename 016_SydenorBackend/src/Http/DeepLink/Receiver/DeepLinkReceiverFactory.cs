using UnityEngine;

namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public static class DeepLinkReceiverFactory
    {
        public static IDeepLinkReceiver CreateReceiver()
        {
            // Windows gets links on the command line and from a second instance; the other
            // platforms get them from the engine.
            if (Application.platform is RuntimePlatform.WindowsPlayer or RuntimePlatform.WindowsEditor)
                return new WindowsDeepLinkReceiver();

            return new BasicDeepLinkReceiver();
        }
    }
}
