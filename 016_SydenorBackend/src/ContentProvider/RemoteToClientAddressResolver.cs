/*
 * Turns a remote content address into a client address. The remote path is split into components.
 * A single component naming a ScreenType, matched case-insensitively, becomes a screen address,
 * with search and user-detail screens rebuilt from their parameters. Every other address is
 * returned as a plain absolute ContentContainerAddress.
 */
using System;
using System.Linq;

namespace Sydenor.Backend.ContentProvider
{
    public static class RemoteToClientAddressResolver
    {
        public static IAddressable Resolve(SoldeTia.Bff.Model.Content.ContentAddress remoteAddress)
        {
            if (remoteAddress == null)
            {
                throw new ArgumentNullException(nameof(remoteAddress));
            }

            var address = new ContentContainerAddress(remoteAddress);
            var rootComponent = address.Components?.FirstOrDefault();

            // A path made only of slashes or blanks yields no components and is rejected here.
            if (string.IsNullOrEmpty(rootComponent))
            {
                throw new ArgumentException($"Invalid address: {address}", nameof(address));
            }

            // by default we keep the address as it is (no need to change to client one)
            IAddressable clientAddress = address;

            // <<<<<< RULE >>>>>>
            // Currently we resolve only root addresses, not any sub-addressing
            if (address.Components.Count == 1 && global::System.Enum.TryParse(rootComponent, true, out ScreenType screenType))
            {
                clientAddress = ResolveScreenAddress(address, screenType);
            }

            return clientAddress;
        }

        private static IScreenAddress ResolveScreenAddress(IAddressable address, ScreenType screenType)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            IScreenAddress screenAddress;
            // Search and user-detail screens rebuild themselves from parameters, so their path
            // comes from the screen type and any parameters they don't read are dropped. Any other
            // screen wraps the address, keeping its component, parameters and Type.
            switch (screenType)
            {
                case ScreenType.SearchScreen:
                    screenAddress = SearchScreenAddress.FromAddress(address);
                    break;
                case ScreenType.UserDetailScreen:
                    screenAddress = UserDetailScreenAddress.FromAddress(address);
                    break;
                default:
                    screenAddress = new BasicScreenAddress(address, screenType);
                    break;
            }

            return screenAddress;
        }
    }
}
