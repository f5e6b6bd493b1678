// Stand-in for Caliburn.Micro.EventAggregatorExtensions (Caliburn.Micro, whose served Core 5.x has
// another API): the publication forms, each choosing the thread the handlers run on.
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    public static class EventAggregatorExtensions
    {
        public static void PublishOnCurrentThread(this IEventAggregator eventAggregator, object message)
            => eventAggregator.Publish(message, action => action());

        public static void PublishOnBackgroundThread(this IEventAggregator eventAggregator, object message)
            => eventAggregator.Publish(message, action => Task.Run(action));

        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
            => eventAggregator.Publish(message, Execute.OnUIThread);

        public static void BeginPublishOnUIThread(this IEventAggregator eventAggregator, object message)
            => eventAggregator.Publish(message, Execute.BeginOnUIThread);

        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            Task task = Task.CompletedTask;
            eventAggregator.Publish(message, action => task = Execute.OnUIThreadAsync(action));
            return task;
        }
    }
}
