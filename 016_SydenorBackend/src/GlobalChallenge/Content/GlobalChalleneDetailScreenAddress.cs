/*
 * A screen address for the global challenge detail screen with one friends-only parameter, written
 * as lowercase true or false; the parameterless constructor uses false.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.GlobalChallenge.Content {
  public class GlobalChalleneDetailScreenAddress : BaseScreenAddress {
    public const string ShowFriendsOnlyParamName = "friends-only";

    public GlobalChalleneDetailScreenAddress() : this(false) {
    }

    public GlobalChalleneDetailScreenAddress(bool showFriendsOnly) : base(ScreenType.GlobalChallengeDetailScreen, AddressParameters.Builder()
      .Add(ShowFriendsOnlyParamName, showFriendsOnly.ToString().ToLower()).Build()) {

    }
  }
}
