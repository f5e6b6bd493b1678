// Stand-in for UnityEngine.InputSystem.Pen (the engine's input system package): current is the
// last Pen added to InputSystem (none unless one is added).
namespace UnityEngine.InputSystem
{
    public class Pen : Pointer
    {
        public Pen() : base("Pen")
        {
        }

        public static new Pen current { get; internal set; }
    }
}
