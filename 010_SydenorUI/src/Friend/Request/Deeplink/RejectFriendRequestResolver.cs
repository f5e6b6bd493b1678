/*
 * Rejects the friend request named in a deep link. Resolve returns immediately and leaves the
 * reject call to run in the background through AsyncCall. Any exception from the friend manager is
 * caught and logged as a warning, with nothing shown to the user.
 */
namespace Sydenor.UI.Friend.Request.Deeplink
{
    using System;
    using System.Threading.Tasks;
    using Backend.Friend;
    using Backend.Friend.Request.Deeplink;
    using UI.Sys.UserDeepLink;
    using NLog;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Utils.Threading;

    public class RejectFriendRequestResolver : DeepLinkMessageResolverBase<RejectFriendRequestDeepLinkMessage>
    {
        private static readonly ILogger          Log = SydenorLogger.GetLogger();
        private readonly        IFriendManager _friendManager;

        public RejectFriendRequestResolver(IFriendManager friendManager)
        {
            _friendManager = friendManager ?? throw new ArgumentNullException(nameof(friendManager));
        }

        protected override void Resolve(RejectFriendRequestDeepLinkMessage message)
        {
            TryRejectFriendRequest(message.FriendRequestId).AsyncCall();
        }

        private async Task TryRejectFriendRequest(string requestId)
        {
            try
            {
                await _friendManager.RejectFriendRequest(requestId, default);
            }
            catch (Exception e)
            {
                // The warning is tagged with the message type's name rather than the resolver's,
                // unlike the accept resolver, which affects how these lines are found in logs.
                Log.Warn(e, "Failed to process {Deeplink}: {Message}", nameof(RejectFriendRequestDeepLinkMessage),
                         e.Message);
            }
        }
    }
}
