// Stand-in for Caliburn.Micro.IHandle and IHandle<TMessage> (Caliburn.Micro, whose served Core 5.x
// has another API): the marker of a subscriber of the event aggregator, and a subscriber that
// handles the messages of one type.
namespace Caliburn.Micro
{
    public interface IHandle
    {
    }

    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }
}
