// Stand-in for UnityEngine.UIElements.MouseEnterEvent (the engine's UI Toolkit): the mouse entered the element (it does not bubble).
namespace UnityEngine.UIElements
{
    public sealed class MouseEnterEvent : MouseEventBase<MouseEnterEvent>
    {
        protected override void Init()
        {
            base.Init();
            bubbles = false;
        }
    }
}
