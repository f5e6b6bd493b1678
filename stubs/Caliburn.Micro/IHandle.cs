// Stand-in for Caliburn.Micro.IHandle (Caliburn.Micro, whose served Core 5.x has another API): the
// marker of an event-aggregator subscriber; IHandle<TMessage> declares what it handles.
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
