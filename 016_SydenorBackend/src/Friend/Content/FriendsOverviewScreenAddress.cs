/*
 * Screen address for the friends overview, built from its screen type with empty address
 * parameters.
 */
namespace Sydenor.Backend.Friend.Content {
    public class FriendsOverviewScreenAddress : ContentProvider.BaseScreenAddress {

        public FriendsOverviewScreenAddress() 
            : base(ContentProvider.ScreenType.FriendsOverviewScreen, ContentProvider.AddressParameters.Empty) {
        }
    }
}
