/*
 * Handles the deep link that rejects an event invitation. It asks the event manager to reject the
 * invitation, then closes the open invitation detail screen. It runs fire-and-forget from Resolve,
 * and any failure is logged as a warning rather than thrown.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Event;
using Sydenor.Backend.Event.Invitation.Deeplink;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Event.Invitation.Deeplink
{
    public class RejectEventInvitationResolver : DeepLinkMessageResolverBase<RejectEventInvitationDeepLinkMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IEventManager eventManager;

        public RejectEventInvitationResolver(IEventManager eventManager)
        {
            this.eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

        protected override void Resolve(RejectEventInvitationDeepLinkMessage message)
        {
            TryRejectEventInvitation(message.EventInvitationId).AsyncCall();
        }

        private async Task TryRejectEventInvitation(string invitationId)
        {
            try
            {
                // The screen is closed only if this call succeeds; a thrown exception skips
                // straight to logging.
                await eventManager.RejectInvitationAsync(invitationId);
                // Finds the screen by pattern match on DetailContentScreen with an
                // EventInvitationDetailScreen address type.
                Screens.Remove(Screens.GetScreen(x =>
                    x is Sydenor.UI.UIToolkit.Detail.DetailContentScreen
                        { Address: { ScreenType: Backend.ContentProvider.ScreenType.EventInvitationDetailScreen } }), true);
            }
            catch (Exception e)
            {
                // Exceptions are logged with the deep-link type name and swallowed.
                Log.Warn(e, "Failed to process {Deeplink}: {Message}", nameof(RejectEventInvitationDeepLinkMessage), e.Message);
            }
        }
    }
}
