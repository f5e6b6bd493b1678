/*
 * Handles the decline-group-join-request deep link by passing the group and request ids to
 * SocialManager's decline call. The task is started but not awaited.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class DeclineGroupJoinRequestResolver : DeepLinkMessageResolverBase<DeclineGroupJoinRequestDeepLinkMessage>
    {
        private readonly SocialManager socialManager;

        public DeclineGroupJoinRequestResolver(SocialManager socialManager)
        {
            this.socialManager = socialManager ?? throw new ArgumentNullException(nameof(socialManager));
        }

        protected override void Resolve(DeclineGroupJoinRequestDeepLinkMessage message)
        {
            // The link is ignored when the message is null or has no request id. An empty GroupId
            // still reaches the manager.
            if (string.IsNullOrEmpty(message?.GroupRequestId))
            {
                return;
            }

            this.socialManager.DeclineGroupJoinRequestAsync(message.GroupId, message.GroupRequestId).AsyncCall();
        }
    }
}
