// Stand-in for UnityEngine.EventSystems.IDeselectHandler (the engine's UI module): receives the object stopping being selected.
namespace UnityEngine.EventSystems
{
    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
