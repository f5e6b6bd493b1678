// Stand-in for UnityEngine.UIElements.FocusController (the engine's UI Toolkit): the panel's focused element; switching it sends
// FocusOutEvent and BlurEvent to the old one and FocusInEvent and FocusEvent to the new one.
namespace UnityEngine.UIElements
{
    public class FocusController
    {
        private readonly IPanel owner;

        internal FocusController(IPanel owner)
        {
            this.owner = owner;
        }

        public Focusable focusedElement { get; private set; }

        internal void SwitchFocus(Focusable newFocused)
        {
            var old = focusedElement;
            if (old == newFocused)
                return;

            if (old != null)
                Send(FocusOutEvent.GetPooled(old, newFocused, FocusChangeDirection.unspecified, this));
            if (newFocused != null)
                Send(FocusInEvent.GetPooled(newFocused, old, FocusChangeDirection.unspecified, this));

            focusedElement = newFocused;

            if (old != null)
                Send(BlurEvent.GetPooled(old, newFocused, FocusChangeDirection.unspecified, this));
            if (newFocused != null)
                Send(FocusEvent.GetPooled(newFocused, old, FocusChangeDirection.unspecified, this));
        }

        // An element that leaves the panel gives up the focus.
        internal void OnElementDetached(VisualElement element)
        {
            if (focusedElement is VisualElement focused && (focused == element || element.Contains(focused)))
                focusedElement = null;
        }

        private static void Send(EventBase e)
        {
            using (e)
                EventDispatcher.Dispatch(e, e.target);
        }

        internal IPanel panel => owner;
    }
}
