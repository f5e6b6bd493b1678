// Stand-in for UnityEngine.EventSystems.BaseEventData (the engine's UI module): the data of an
// event sent by the event system.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
