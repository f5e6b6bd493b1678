/*
 * Addresses the event detail screen, keeping the event id both as a named address parameter and as
 * EventId.
 */
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Event.Content
{
	public class EventDetailScreenAddress : BaseScreenAddress
	{
		/// <summary>
		/// Address of this screen type with no parameters, hiding the inherited Any.
		/// </summary>
		public new static readonly IScreenAddress Any = new BasicScreenAddress(ScreenType.EventDetailScreen);

		public const string EventIdParamName = "event-id";
		public string EventId { get; }

		public EventDetailScreenAddress(string eventId) : base(ScreenType.EventDetailScreen, AddressParameters.Builder().Add(EventIdParamName, eventId).Build())
		{
			EventId = eventId;
		}
	}
}
