/*
 * Address of the user menu screen, with no parameters.
 */
namespace Sydenor.Backend.ContentProvider
{
    public class UserMenuScreenAddress : BaseScreenAddress
    {
        public UserMenuScreenAddress() : base(ScreenType.UserMenu, AddressParameters.Empty)
        {
            // all done
        }
    }
}
