/*
 * Handles the approve-group-join-request deep link by passing the group id and the request id to
 * SocialManager. The approval task is started but not awaited.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Social;
using Sydenor.Backend.Social.Model;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ApproveGroupJoinRequestResolver : DeepLinkMessageResolverBase<ApproveGroupJoinRequestDeepLinkMessage>
    {
        private readonly SocialManager socialManager;

        public ApproveGroupJoinRequestResolver(SocialManager socialManager)
        {
            this.socialManager = socialManager ?? throw new ArgumentNullException(nameof(socialManager));
        }

        protected override void Resolve(ApproveGroupJoinRequestDeepLinkMessage message)
        {
            // A null message or an empty request id makes the link do nothing. GroupId is not
            // checked here.
            if (string.IsNullOrEmpty(message?.GroupRequestId))
            {
                return;
            }

            this.socialManager.ApproveGroupJoinRequestAsync(message.GroupId, message.GroupRequestId).AsyncCall();
        }
    }
}
