/*
 * Addresses the user profile screen with empty address parameters and one flag that asks the
 * screen to scroll to its statistics section.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.User.Content
{
    public class UserProfileScreenAddress : BaseScreenAddress
    {
        public bool ScrollToStatistics { get; }

        public UserProfileScreenAddress(bool scrollToStats = false) : base(
            ScreenType.UserProfile,
            AddressParameters.Empty
        ) {
            ScrollToStatistics = scrollToStats;
        }
    }
}
