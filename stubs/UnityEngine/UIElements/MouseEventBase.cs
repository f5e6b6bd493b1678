// Stand-in for UnityEngine.UIElements.MouseEventBase (the engine's UI Toolkit): the fields of a mouse event; the local position is taken in the target's space when the event is sent.
namespace UnityEngine.UIElements
{
    public abstract class MouseEventBase<T> : EventBase<T>, IMouseEvent, IInputEvent where T : MouseEventBase<T>, new()
    {
        public Vector2 mousePosition { get; protected set; }
        public Vector2 localMousePosition { get; internal set; }
        public Vector2 mouseDelta { get; protected set; }
        public int clickCount { get; protected set; }
        public int button { get; protected set; }
        public int pressedButtons { get; protected set; }

        protected override void Init()
        {
            base.Init();
            bubbles = true;
            tricklesDown = true;
            mousePosition = Vector2.zero;
            localMousePosition = Vector2.zero;
            mouseDelta = Vector2.zero;
            clickCount = 0;
            button = 0;
            pressedButtons = 0;
        }

        // A mouse event with the values of a pointer event (the panel's follow-up events).
        public static T GetPooled(IPointerEvent pointerEvent)
        {
            var e = GetPooled();
            e.mousePosition = pointerEvent.position;
            e.localMousePosition = pointerEvent.localPosition;
            e.mouseDelta = pointerEvent.deltaPosition;
            e.clickCount = pointerEvent.clickCount;
            e.button = pointerEvent.button;
            e.pressedButtons = pointerEvent.pressedButtons;
            return e;
        }

        // The stand-in's entry for the start and tests: a mouse event at a panel position.
        public static T GetPooled(Vector2 panelPosition, Vector2 delta, int button = 0)
        {
            var e = GetPooled();
            e.mousePosition = panelPosition;
            e.localMousePosition = panelPosition;
            e.mouseDelta = delta;
            e.button = button;
            return e;
        }

        internal override void OnTargetSet()
        {
            if (target is VisualElement element)
                localMousePosition = element.WorldToLocal(mousePosition);
        }
    }
}
