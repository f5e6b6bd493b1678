// Stand-in for UnityEngine.EventSystems.ISelectHandler (the engine's UI module): receives the object becoming selected.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
