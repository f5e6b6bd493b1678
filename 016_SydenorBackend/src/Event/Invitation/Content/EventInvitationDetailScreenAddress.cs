/*
 * Addresses the event invitation detail screen, keeping the invitation id both under the
 * event-invitation-id parameter and as InvitationId.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Event.Invitation.Content
{
	public class EventInvitationDetailScreenAddress : BaseScreenAddress
	{
		/// <summary>
		/// Address of this screen type carrying no parameters, hiding the inherited Any.
		/// </summary>
		public new static readonly IScreenAddress Any = new BasicScreenAddress(ScreenType.EventInvitationDetailScreen);

		public const string EventInvitationIdParamName = "event-invitation-id";
		public string InvitationId { get; }

		public EventInvitationDetailScreenAddress(string invitationId) : base(ScreenType.EventInvitationDetailScreen, AddressParameters.Builder().Add(EventInvitationIdParamName, invitationId).Build())
		{
			InvitationId = invitationId;
		}
	}
}
