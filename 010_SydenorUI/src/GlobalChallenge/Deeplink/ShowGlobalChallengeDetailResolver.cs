/*
 * Handles the deep-link message for showing global challenge details by navigating to the global
 * challenge detail screen. The message's contents are never read, so every such message opens the
 * same screen.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Content;
using Sydenor.Backend.GlobalChallenge.DeepLink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Sys.UserDeepLink;
using UnityEngine;

namespace Sydenor.UI.GlobalChallenge.Deeplink {
    public class ShowGlobalChallengeDetailResolver :
        DeepLinkMessageResolverBase<ShowGlobalChallengeDetailDeepLinkMessage> {
        protected override void Resolve(ShowGlobalChallengeDetailDeepLinkMessage message) {
            Screens.NavigateTo(new GlobalChalleneDetailScreenAddress());
        }
    }
}
