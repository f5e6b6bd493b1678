using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.Backend.ClubChallenge.Content;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    /// <summary>
    /// Resolver for deep links that request to show a Club Challenge screen.
    /// </summary>
    public class ShowClubChallengeResolver : DeepLinkMessageResolverBase<ShowClubChallengeDeepLinkMessage>
    {
        protected override void Resolve(ShowClubChallengeDeepLinkMessage message)
        {
            // A null message or an empty id is dropped silently, so no screen opens with an
            // invalid id.
            if (string.IsNullOrEmpty(message?.ChallengeId))
                return;

            Screens.Push(new ClubChallengeScreenAddress(message.ChallengeId));
        }
    }
}
