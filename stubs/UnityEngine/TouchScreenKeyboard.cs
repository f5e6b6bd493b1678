// Stand-in for UnityEngine.TouchScreenKeyboard (the engine): the on-screen keyboard; the desktop player
// has none, so it is never visible.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Visible = 0,
            Done = 1,
            Canceled = 2,
            LostFocus = 3
        }

        public static bool visible => false;

        // Whether this keyboard is open (never, on the desktop player).
        public bool active { get; set; }
    }
}
