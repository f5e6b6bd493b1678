/*
 * Error for a provider that cannot handle an address. The message names the provider's runtime
 * type and the address's ToString output, and the address is kept for handlers.
 */
namespace Sydenor.Backend.ContentProvider.Exceptions
{
    public class ContentAddressNotSupportedException : ContentProviderException
    {
        public IAddressable Address { get; }

        public ContentAddressNotSupportedException(IContentProvider provider, IAddressable address)
            : base(provider, $"Provider {provider.GetType().Name} not supported to handle address of path {address}.", null)
        {
            Address = address;
        }
    }
}
