/*
 * Screen address for any given screen type, with an empty parameter set.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.ContentProvider
{
    public class SortingScreenAddress : BaseScreenAddress
    {
        public SortingScreenAddress(ScreenType screenType)
            : base(screenType, AddressParameters.Builder().Build())
        {
            // all done
        }
    }
}
