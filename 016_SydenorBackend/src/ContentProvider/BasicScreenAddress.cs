/*
 * Plain screen address with no extra data, built either from a screen type with empty parameters
 * or by wrapping an existing root address.
 */
namespace Sydenor.Backend.ContentProvider
{
    public sealed class BasicScreenAddress : BaseScreenAddress
    {
        public BasicScreenAddress(ScreenType screen) : base(screen, AddressParameters.Empty)
        {
            // all done
        }

        public BasicScreenAddress(IAddressable address, ScreenType screenType) : base(address, screenType)
        {
            // all done
        }
    }
}
