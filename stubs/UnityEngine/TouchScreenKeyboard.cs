// Stand-in for UnityEngine.TouchScreenKeyboard (the engine): the on-screen keyboard of touch devices; the desktop player opens
// none.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public bool active { get; set; }

        public string text { get; set; } = string.Empty;
    }
}
