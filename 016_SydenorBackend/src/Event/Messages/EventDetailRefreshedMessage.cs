/*
 * Message that carries an EventDetail as given, without copying or checking it.
 */
using Sydenor.Backend.Event.Model;

namespace Sydenor.Backend.Event.Messages
{
    public class EventDetailRefreshedMessage
    {
        public EventDetail EventData { get; }
        
        public EventDetailRefreshedMessage(EventDetail data)
        {
            EventData = data;
        }
    }
}
