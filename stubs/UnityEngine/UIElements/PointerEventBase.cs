// Stand-in for UnityEngine.UIElements.PointerEventBase (the engine's UI Toolkit): the fields of a pointer event; the local position is taken in the target's space when the event is sent.
namespace UnityEngine.UIElements
{
    public abstract class PointerEventBase<T> : EventBase<T>, IPointerEvent, IInputEvent where T : PointerEventBase<T>, new()
    {
        public int pointerId { get; protected set; }
        public int button { get; protected set; }
        public int pressedButtons { get; protected set; }
        public Vector3 position { get; protected set; }
        public Vector3 localPosition { get; protected set; }
        public Vector3 deltaPosition { get; protected set; }
        public float deltaTime { get; protected set; }
        public int clickCount { get; protected set; }

        protected override void Init()
        {
            base.Init();
            bubbles = true;
            tricklesDown = true;
            pointerId = PointerId.mousePointerId;
            button = -1;
            pressedButtons = 0;
            position = Vector3.zero;
            localPosition = Vector3.zero;
            deltaPosition = Vector3.zero;
            deltaTime = 0;
            clickCount = 0;
        }

        // A pointer event with the values of another one (the panel's follow-up events).
        public static T GetPooled(IPointerEvent triggerEvent)
        {
            var e = GetPooled();
            if (triggerEvent != null)
                e.CopyFrom(triggerEvent);
            return e;
        }

        // The stand-in's entry for the start and tests: a pointer event at a panel position.
        public static T GetPooled(Vector2 panelPosition, int button = 0, int clickCount = 1, int pointerId = 0)
        {
            var e = GetPooled();
            e.position = panelPosition;
            e.localPosition = panelPosition;
            e.button = button;
            e.pressedButtons = button >= 0 ? 1 << button : 0;
            e.clickCount = clickCount;
            e.pointerId = pointerId;
            return e;
        }

        internal void CopyFrom(IPointerEvent other)
        {
            pointerId = other.pointerId;
            button = other.button;
            pressedButtons = other.pressedButtons;
            position = other.position;
            localPosition = other.localPosition;
            deltaPosition = other.deltaPosition;
            deltaTime = other.deltaTime;
            clickCount = other.clickCount;
        }

        internal override void OnTargetSet()
        {
            if (target is VisualElement element)
                localPosition = element.WorldToLocal((Vector2)position);
        }
    }
}
