// Stand-in for UnityEngine.EventSystems.IMoveHandler (the engine's UI module): receives move events
// on the selected object.
namespace UnityEngine.EventSystems
{
    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
