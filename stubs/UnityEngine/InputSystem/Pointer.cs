// Stand-in for UnityEngine.InputSystem.Pointer (the engine's input system package): the base of
// mice, pens and touchscreens; current is the last one added.
namespace UnityEngine.InputSystem
{
    public class Pointer : InputDevice
    {
        public Pointer()
        {
        }

        protected Pointer(string name) : base(name)
        {
        }

        public static Pointer current { get; internal set; }
    }
}
