// Stand-in for UnityEngine.InputSystem.Touchscreen (the engine's input system package): current is the
// last Touchscreen added to InputSystem (none unless one is added).
namespace UnityEngine.InputSystem
{
    public class Touchscreen : Pointer
    {
        public Touchscreen() : base("Touchscreen")
        {
        }

        public static new Touchscreen current { get; internal set; }
    }
}
