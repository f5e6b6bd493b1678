// Stand-in for Caliburn.Micro.EventAggregatorExtensions (Caliburn.Micro, whose served Core 5.x has
// another API): the static form of Subscribe that some code calls.
namespace Caliburn.Micro
{
    public static class EventAggregatorExtensions
    {
        public static void Subscribe(this IEventAggregator eventAggregator, object subscriber) =>
            eventAggregator.Subscribe(subscriber);
    }
}
