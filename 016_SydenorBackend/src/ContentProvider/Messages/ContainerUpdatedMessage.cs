/*
 * Message carrying the address of a container whose content changed.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.ContentProvider.Messages
{
    public class ContainerUpdatedMessage
    {
        public IAddressable Address { get; }

        public ContainerUpdatedMessage(IAddressable address)
        {
            Address = address;
        }
    }
}
