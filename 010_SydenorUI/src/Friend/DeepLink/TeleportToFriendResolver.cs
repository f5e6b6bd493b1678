/*
 * Turns a teleport-to-friend deep link into a dispatched teleport command. It looks up the friend
 * by uid and shows a warning toast when the friend isn't found or has no route. Otherwise it
 * dispatches a command carrying the route and, when one is set, the friend's event id.
 */
namespace Sydenor.UI.Friend.DeepLink
{
    using System;
    using Backend.Friend;
    using Backend.Http.DeepLink.Messages;
    using UI.Sys.UserDeepLink;
    using Backend.Sys.AppCommand;
    using DeepLink;
    using Training.Command;
    using UI.Common.Styles;
    using UI.UIToolkit.Toasts;
    using Backend.Translation;

    public class TeleportToFriendResolver : DeepLinkMessageResolverBase<TeleportToFriendDeepLinkMessage>
    {
        private readonly IAppCommandDispatcher _commandDispatcher;
        private readonly IFriendManager _friendManager;

        public TeleportToFriendResolver(IAppCommandDispatcher commandDispatcher, IFriendManager friendManager)
        {
            _commandDispatcher = commandDispatcher ?? throw new ArgumentNullException(nameof(commandDispatcher));
            _friendManager = friendManager ?? throw new ArgumentNullException(nameof(friendManager));
        }
        
        /// <summary>
        /// Because this method is async void, its caller does not wait for the friend lookup, and
        /// an exception thrown after the await never reaches that caller.
        /// </summary>
        protected override async void Resolve(TeleportToFriendDeepLinkMessage message)
        {
            var friendData = await _friendManager.GetFriendAsync(message.FirebaseUID);
            if (!HasValidData(friendData))
            {
                new Toast(I18n.Get("DeeplinkTeleportToFriendFailedMessage"), ToastStyle.Warning).Show();
                return;
            }

            // HasValidData has already checked that RouteId has a value, so GetValueOrDefault
            // returns the real route rather than the default.
            var routeId = friendData.OnlineState.RouteId.GetValueOrDefault();
            var eventId = friendData.OnlineState.EventId;

            // A null or empty event id selects the command without an event, and any other value
            // is passed along as the event.
            if (string.IsNullOrEmpty(friendData.OnlineState.EventId))
            {
                _commandDispatcher.Dispatch(new TeleportToFriendCommand(message.FirebaseUID, routeId));
            }
            else {
                _commandDispatcher.Dispatch(new TeleportToFriendCommand(message.FirebaseUID, routeId, eventId));
            }
        }
        
        private bool HasValidData(Backend.Friend.Model.FriendData friendData)
        {
            if (friendData == null)
                return false;

            // A friend without a route id counts as invalid even when an event id is set.
            if (!friendData.OnlineState.RouteId.HasValue)
                return false;

            return true;
        }
    }
}
