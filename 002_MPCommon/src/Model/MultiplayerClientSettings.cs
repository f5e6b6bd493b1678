/*
 * Holds client polling settings, where an event limit of zero means unlimited.
 */
namespace MPCommon.Model
{
    public class MultiplayerClientSettings
    {
        public const int NoLimitForEventsInPoll = 0;

        private int maxEventsInOnePoll;

        public int MaxEventsInOnePoll
        {
            get => maxEventsInOnePoll;
            // For example, -5 is stored as 0.
            set => maxEventsInOnePoll = value < 0 ? NoLimitForEventsInPoll : value;
        }
    }
}
