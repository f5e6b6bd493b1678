/*
 * Message that carries only the GetEventsContentType of the event group it concerns.
 */
using SoldeTia.Bff.Model.Requests;

namespace Sydenor.Backend.Event.Messages
{
    public class EventGroupRefreshedMessage
    {
        public GetEventsContentType EventsGroup { get; }
        
        public EventGroupRefreshedMessage(GetEventsContentType group)
        {
            EventsGroup = group;
        }
    }

}
