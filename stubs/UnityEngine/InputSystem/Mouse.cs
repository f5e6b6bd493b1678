// Stand-in for UnityEngine.InputSystem.Mouse (the engine's input system package): current is the
// last Mouse added to InputSystem (none unless one is added).
namespace UnityEngine.InputSystem
{
    public class Mouse : Pointer
    {
        public Mouse() : base("Mouse")
        {
        }

        public static new Mouse current { get; internal set; }
    }
}
