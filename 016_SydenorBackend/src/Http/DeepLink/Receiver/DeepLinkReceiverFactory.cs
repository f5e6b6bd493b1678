
namespace Sydenor.Backend.Http.DeepLink.Receiver
{
    public static class DeepLinkReceiverFactory
    {
        public static IDeepLinkReceiver CreateReceiver()
        {
            // Always returns the Windows receiver; BasicDeepLinkReceiver is never created here.
            return new WindowsDeepLinkReceiver();

        }
    }
}
