// Stand-in for Caliburn.Micro.IHandle and IHandle<TMessage> (Caliburn.Micro, whose served Core 5.x has
// another API): the marker of an event-aggregator subscriber and its handler of one message type.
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
