// Stand-in for UnityEngine.EventSystems.PointerEventData (the engine's UI module): a pointer event,
// in screen pixels.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This stub leaves pointerId at 0; Unity's constructor sets it to -1.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public Vector2 scrollDelta { get; set; }

        public InputButton button { get; set; }

        public int clickCount { get; set; }

        public int pointerId { get; set; }

        public Camera pressEventCamera { get; set; }

        public GameObject pointerEnter { get; set; }
    }
}
