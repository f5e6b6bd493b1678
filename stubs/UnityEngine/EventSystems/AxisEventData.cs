// Stand-in for UnityEngine.EventSystems.AxisEventData (the engine's UI module): a move event.
namespace UnityEngine.EventSystems
{
    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }
}
