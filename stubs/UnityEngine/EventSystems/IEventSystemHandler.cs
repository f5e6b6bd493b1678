// Stand-in for UnityEngine.EventSystems.IEventSystemHandler (the engine's UI module): the base of
// the interfaces through which the event system delivers input events.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }
}
