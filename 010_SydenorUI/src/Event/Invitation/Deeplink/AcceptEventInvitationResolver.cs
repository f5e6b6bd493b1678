/*
 * Handles the deep link that accepts an event invitation. It loads the invitation to find its
 * event, registers for that event with the invitation id, and then closes the open invitation
 * detail screen. Resolve starts this as a fire-and-forget task, so each failure is only logged.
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
    public class AcceptEventInvitationResolver : DeepLinkMessageResolverBase<AcceptEventInvitationDeepLinkMessage>
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private readonly IEventManager eventManager;

        public AcceptEventInvitationResolver(IEventManager eventManager)
        {
            this.eventManager = eventManager ?? throw new ArgumentNullException(nameof(eventManager));
        }

        protected override void Resolve(AcceptEventInvitationDeepLinkMessage message)
        {
            TryAcceptEventInvitation(message.EventInvitationId).AsyncCall();
        }

        private async Task TryAcceptEventInvitation(string invitationId)
        {
            try
            {
                // The invitation is fetched only to get the id of the event it belongs to.
                var eventInvitation = await eventManager.GetEventInvitationDetailAsync(invitationId);
                // The invitation id is passed along with the event id, so the registration is tied
                // to this invitation.
                await eventManager.RegisterAsync(eventInvitation.Event.Id, invitationId: invitationId);
                
                // Runs only after registration succeeds. It closes the detail screen whose address
                // type is EventInvitationDetailScreen.
                Screens.Remove(Screens.GetScreen(x =>
                    x is Sydenor.UI.UIToolkit.Detail.DetailContentScreen
                        { Address: { ScreenType: Backend.ContentProvider.ScreenType.EventInvitationDetailScreen } }), true);
            }
            catch (Exception e)
            {
                // Errors from the fetch, the registration or the screen removal are all logged
                // here and swallowed.
                Log.Warn(e, "Failed to process {Deeplink}: {Message}", nameof(AcceptEventInvitationDeepLinkMessage), e.Message);
            }
        }
    }
}
