// Stand-in for UnityEngine.UIElements.Focusable (the engine's UI Toolkit): an event handler that can take the keyboard and
// navigation focus of its panel.
namespace UnityEngine.UIElements
{
    public abstract class Focusable : CallbackEventHandler
    {
        protected Focusable()
        {
            focusable = true;
        }

        public abstract FocusController focusController { get; }

        public virtual bool focusable { get; set; }

        public int tabIndex { get; set; }

        public bool delegatesFocus { get; set; }

        public virtual bool canGrabFocus => focusable;

        // Gives this element the panel's focus (or, when it delegates focus, its first focusable descendant).
        public virtual void Focus()
        {
            var controller = focusController;
            if (controller == null)
                return;
            if (canGrabFocus)
            {
                controller.SwitchFocus(GetFocusDelegate());
            }
            else if (delegatesFocus)
            {
                var target = GetFocusDelegate();
                if (target != this)
                    controller.SwitchFocus(target);
            }
        }

        public virtual void Blur()
        {
            var controller = focusController;
            if (controller != null && controller.focusedElement == this)
                controller.SwitchFocus(null);
        }

        internal virtual Focusable GetFocusDelegate() => this;
    }
}
