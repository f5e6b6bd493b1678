/*
 * Starts the user's registration for the challenge named in the deep link through the challenge
 * manager.
 */
using System;
using Sydenor.Backend.Challenge;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class RegisterToChallengeResolver : DeepLinkMessageResolverBase<RegisterToChallengeDeepLinkMessage>
    {
        private IChallengeManager challengeManager;

        public RegisterToChallengeResolver(IChallengeManager challengeManager)
        {
            this.challengeManager = challengeManager ?? throw new ArgumentNullException(nameof(challengeManager));
        }

        protected override void Resolve(RegisterToChallengeDeepLinkMessage message)
        {
            // A null message or an empty challenge id returns before the manager is called, so the
            // link does nothing.
            if (string.IsNullOrEmpty(message?.ChallengeId))
            {
                return;
            }

            this.challengeManager.RegisterToChallengeAsync(message.ChallengeId);
        }
    }
}
