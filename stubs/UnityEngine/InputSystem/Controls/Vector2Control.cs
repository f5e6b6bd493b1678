// Stand-in for UnityEngine.InputSystem.Controls.Vector2Control (the engine's input system package):
// a two-axis control whose value is what whoever feeds the device last wrote.
namespace UnityEngine.InputSystem.Controls
{
    public class Vector2Control
    {
        public Vector2 value { get; set; }

        public Vector2 ReadValue() => value;
    }
}
