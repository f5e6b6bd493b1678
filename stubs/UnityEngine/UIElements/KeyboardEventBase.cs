// Stand-in for UnityEngine.UIElements.KeyboardEventBase (the engine's UI Toolkit): a key event and the character it types.
namespace UnityEngine.UIElements
{
    public abstract class KeyboardEventBase<T> : EventBase<T>, IInputEvent where T : KeyboardEventBase<T>, new()
    {
        public char character { get; protected set; }

        protected override void Init()
        {
            base.Init();
            bubbles = true;
            tricklesDown = true;
            character = '\0';
        }

        public static T GetPooled(char c)
        {
            var e = GetPooled();
            e.character = c;
            return e;
        }
    }
}
