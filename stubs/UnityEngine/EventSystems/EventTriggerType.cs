// Stand-in for UnityEngine.EventSystems.EventTriggerType (the engine's UI module): the events an
// EventTrigger can answer.
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }
}
