// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control (the engine's input system package):
// a two-axis control (a position, a scroll delta); it only holds what was last set on it.
namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control : InputControl
    {
        internal Vector2 value;

        public Vector2Control(string name) : base(name)
        {
        }

        public Vector2 ReadValue() => value;
    }
}
