// Stand-in for UnityEngine.InputSystem.Controls.KeyControl (the engine's input system package): a
// key of a keyboard.
namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : ButtonControl
    {
        public KeyControl(string name) : base(name)
        {
        }
    }
}
