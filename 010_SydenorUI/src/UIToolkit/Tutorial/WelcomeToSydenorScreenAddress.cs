/*
 * Identifies the WelcomeToSydenor screen type, with no address parameters.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.UI.UIToolkit.Tutorial
{
    public class WelcomeToSydenorScreenAddress : BaseScreenAddress
    {
        public WelcomeToSydenorScreenAddress() : base(ScreenType.WelcomeToSydenor, AddressParameters.Empty)
        {
        }
    }
}
